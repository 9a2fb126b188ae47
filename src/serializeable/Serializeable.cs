using UnityEngine;

/// <summary>
/// Unity serializes and shows the public fields p and c in the inspector.
/// </summary>
public class Serializeable : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public int p=5;
	public Color c=Color.white;


}
