/*
 * Each frame, once the main player is known, tints the material yellow when root is that player,
 * green when GameMaster reports root as a friend, and red otherwise.
 */
using UnityEngine;

public class Mark : MonoBehaviour {

    
    public Transform root;
    private Transform mainPlayer;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(null == mainPlayer)
		{
			mainPlayer = GameMaster.Instance.getMainPlayer();
		}
		else
		{
			if(root != mainPlayer)
			{
				if(GameMaster.Instance.checkPlayerTeam(root) ==  PlayerTeam.Friend)
				{
					renderer.material.SetColor("_Color", Color.green);
				}
				else
				{
					renderer.material.SetColor("_Color", Color.red);
				}
			}
			else
			{
				renderer.material.SetColor("_Color", Color.yellow);
			}
		}

	}
}
