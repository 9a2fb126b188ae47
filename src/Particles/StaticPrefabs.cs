/*
 * Holds five explosion prefab transforms as public references.
 */
using UnityEngine;

public class StaticPrefabs : MonoBehaviour {


	public Transform explode1;
	public Transform explode2;
	public Transform explode3;
	public Transform explode4;
	public Transform explode5;
	 
}
