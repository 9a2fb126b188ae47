using UnityEngine;

public class TankNameRenderCtrl : MonoBehaviour {


	private Transform bodyTran;

	// Use this for initialization
	public void Start () {

		bodyTran = transform.root.transform.Find ("body/Body");


	}

	// Update is called once per frame
	public void Update () {


	
			if(bodyTran == null) {
		
				bodyTran = transform.root.transform.Find ("body/Body");
			}
		
		
		//条件满足，15帧推送一次,抛开自己这个坦克
		if (Time.frameCount%15==0 && bodyTran!=null && transform.root!=GameMaster.Instance.getMainPlayer())  {

				
				renderer.enabled = bodyTran.renderer.enabled;

				
		}
				
			
		
	}
}
