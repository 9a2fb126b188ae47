using UnityEngine;

//the main player's health bar
public class BloodUI : MonoBehaviour
{
}

//the health bar over an enemy
public class EnemyBloodUI : MonoBehaviour
{
}

//the camera's effect when the main player is shot
public class CameraMessage : MonoBehaviour
{
	public void SendPlayShottedEffectMSG()
	{
	}
}

//the sight's textures, on the main camera
public class GunSIghtTex : MonoBehaviour
{
	public Texture2D sight_blood_green, sight_blood_red;
	public Texture2D sight_bullet_green, sight_bullet_red;
	public Texture2D sight_point_green, sight_point_red;
	public Texture2D sight_sightbead_green, sight_sightbead_red;
}

//the battle's voice and sounds, on "BattleSound"
public class PlayChineseSound : MonoBehaviour
{
	public AudioClip[] battleSounds;
	public AudioClip[] battleSounds2;

	public void PlayBattleSound(int i)
	{
		play(battleSounds, i);
	}

	public void PlayBattleSound2(int i)
	{
		play(battleSounds2, i);
	}

	void play(AudioClip[] clips, int i)
	{
		// a missing array, an index out of range or no AudioSource plays nothing instead of
		// throwing.
		if (clips == null || i < 0 || i >= clips.Length || audio == null)
			return;
		// the clip is swapped on the one source, so a new sound cuts off the one still playing.
		audio.clip = clips[i];
		audio.Play();
	}
}
