/*
 * Builds and shows the tank body model under this object for a given pair of mesh and skin
 * templates. resetTankMesh and resetTankSkin each change one id and call resetTankBody.
 * resetTankBody looks the pair up through DataMgr.tank, rebuilds the body only when the mesh id
 * changes or no body exists yet, and otherwise just re-applies the skin texture. hide and show
 * toggle every child MeshRenderer, and mShow makes repeated calls do nothing.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/TankShow")]
public class TankShow : MonoBehaviour {
	protected Transform mTankBody 	= null;
	protected int mCurMeshID = 0;
	protected int mCurSkinID = 0;
	protected bool mShow = false;

	public Transform[] TankModels;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {


	
	}

	public void hide()
	{
		if (!mShow)
			return;

		mShow = false;

		foreach(MeshRenderer renderer in transform.GetComponentsInChildren<MeshRenderer>())
			renderer.enabled = false;
	}

	public void show()
	{
		if (mShow)
			return;
		
		mShow = true;

		foreach(MeshRenderer renderer in transform.GetComponentsInChildren<MeshRenderer>())
			renderer.enabled = true;
	}


	public int meshID()
	{
		return mCurMeshID;
	}

	public int skinID()
	{
		return mCurSkinID;
	}

	public void resetTankMesh(int id)
	{
		resetTankBody(id, mCurSkinID);
	}

	public void resetTankSkin(int id)
	{
		resetTankBody(mCurMeshID, id);
	}

	public void resetTankBody(int meshTmpl, int skinTmpl)
	{
		// Compared before the new ids are stored, so a skin-only change keeps the existing body
		// and just swaps textures.
		bool remesh = (mCurMeshID != meshTmpl);
		mCurMeshID = meshTmpl;
		mCurSkinID = skinTmpl;
		// A zero in either id stores the ids but builds nothing; e.g. resetTankMesh(5) before any
		// skin is set only records mesh 5.
		if (mCurMeshID == 0 || mCurSkinID == 0)
			return;

		TankSkin ts = DataMgr.tank(mCurMeshID, mCurSkinID);
		if (remesh || !mTankBody)
		{
			if (mTankBody)
			{
				MonoBehaviour.DestroyImmediate(mTankBody.gameObject);
			}
			Debug.Log(mCurMeshID + "\t\t" + mCurSkinID);
			mTankBody = MonoBehaviour.Instantiate(ts.mesh.transform, Vector3.zero, Quaternion.identity) as Transform;
			mTankBody.name = "TankBody";
			mTankBody.parent = transform;
			mTankBody.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			mTankBody.localPosition = Vector3.zero;
			mTankBody.localRotation = Quaternion.identity;

			LodChecker[] checks = mTankBody.GetComponentsInChildren<LodChecker>();
			foreach(LodChecker check in checks)
				check.enabled = false;
		}
		MeshRenderer[] renders = mTankBody.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer renderer in renders)
		{
			renderer.gameObject.layer = 14;
			foreach(Material m in renderer.materials)
			{
				if (!m.name.Contains("_track"))
				{
					if (ts.mesh == null)
						Debug.Log("ts.mesh is null =================================================");
						
					m.SetTexture("_MainTex", ts.skin);
				}
			}		
		}
	}
}
