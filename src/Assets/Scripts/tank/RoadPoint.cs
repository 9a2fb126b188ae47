using UnityEngine;

/// <summary>
/// Holds only data: the reachables list assigned in the inspector.
/// </summary>
[AddComponentMenu("TankLogic/RoadPoint")]
public class RoadPoint : MonoBehaviour {
	public Transform[] reachables;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
