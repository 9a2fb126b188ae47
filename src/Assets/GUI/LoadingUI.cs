using UnityEngine;

/// <summary>
/// Loading UI.
/// </summary>
[AddComponentMenu("TankUI/LoadingUI")]
public class LoadingUI : MonoBehaviour {

	/// <summary>
	/// Unity serializes these public fields, so their values come from the Inspector.
	/// </summary>
	public bool visible;
	public Texture[] ldTex;
	public Texture backgroud;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI() {
	
	}
}
