/*
 * Keeps player settings (login name and password, team-name and ad display flags, sound and music
 * volume, LOD factor) in PlayerPrefs and mirrors them into public fields. read first stores a
 * default for every missing key, then copies all keys into the fields; write stores the fields
 * back under the same keys. Callers edit the fields between the two calls.
 */
using UnityEngine;

[AddComponentMenu("TankXml/ConfigParser")]
public class ConfigParser : MonoBehaviour 
{
	public string userName 			= string.Empty;
	public string userPass			= string.Empty;
	public float  soundVolume 		= 1f;
	public float  musicVolume 		= 1f;
	public bool   teamName 			= true;
	public float  lodfactor			= 1.0f;
	public bool	  adShow			= true;

	private void Awake()
	{	
	}	
	
	public void read()
	{
		// Seeding defaults first means every Get below finds its key. Flags are kept as the
		// strings "True"/"False", which bool.Parse reads and bool.ToString in write produces.
		if (!PlayerPrefs.HasKey("username")) 		PlayerPrefs.SetString("username", string.Empty);
		if (!PlayerPrefs.HasKey("userpass")) 		PlayerPrefs.SetString("userpass", string.Empty);
		if (!PlayerPrefs.HasKey("showteamname"))	PlayerPrefs.SetString("showteamname", "True");
		if (!PlayerPrefs.HasKey("adShow"))			PlayerPrefs.SetString("adShow", "True");
		if (!PlayerPrefs.HasKey("sound")) 			PlayerPrefs.SetFloat("sound", 1.0f);
		if (!PlayerPrefs.HasKey("music")) 			PlayerPrefs.SetFloat("music", 1.0f);
		if (!PlayerPrefs.HasKey("lodfactor")) 		PlayerPrefs.SetFloat("lodfactor", 1.0f);

		userName 		= PlayerPrefs.GetString("username");
		userPass		= PlayerPrefs.GetString("userpass");
		// bool.Parse throws FormatException if the stored text is not "True" or "False"
		// (case-insensitive).
		teamName 		= bool.Parse(PlayerPrefs.GetString("showteamname"));
		adShow			= bool.Parse(PlayerPrefs.GetString("adShow"));
		soundVolume 	= PlayerPrefs.GetFloat("sound");
		// Only the sound volume is applied here, to the global listener; music volume is just kept
		// in its field.
		AudioListener.volume	= soundVolume;
		musicVolume 	= PlayerPrefs.GetFloat("music");
		lodfactor		= PlayerPrefs.GetFloat("lodfactor");
	}
	
	public void write()
	{
		PlayerPrefs.SetString("username", 		userName 	 );
		PlayerPrefs.SetString("userpass", 		userPass	 );
		PlayerPrefs.SetString("showteamname",	teamName.ToString());
		PlayerPrefs.SetFloat("sound", 			soundVolume	 );
		PlayerPrefs.SetFloat("music", 			musicVolume	 );
		PlayerPrefs.SetFloat("lodfactor", 		lodfactor	 );
		PlayerPrefs.SetString("adShow",			adShow.ToString());
	}
}
