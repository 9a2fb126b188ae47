using UnityEngine;
using System.Collections.Generic;

public class PropData : garvoTia.PreDefine.Prop
{
	public Texture2D icon1;
	public Texture2D icon2;
	public string localName;
	public string localDesc;
}
public class TankSkin
{
	public Texture2D  skin;
	public GameObject mesh;
}

public class DataMgr
{
	public static Languager		lan		= new Languager();
	public static SkinFonts 	sfs		= new SkinFonts();
	public static PropsData		ppd		= new PropsData();
	public static TankData  	tkd		= new TankData();
	
	protected static GUISkin   						mSkins;
	protected static Dictionary<int, PropData>		mPropDatas 	= new Dictionary<int, PropData>();
	protected static Dictionary<KeyValuePair<int, int>, TankSkin>	mTankDatas = new Dictionary<KeyValuePair<int, int>, TankSkin>();
	
	public static float uiSclX = 1f;
	public static float uiSclY = 1f;
	public static bool useSmallFont = false;
		
	public static void preConfig()
	{
		if (Screen.width < 960)	uiSclX = Screen.width/960f;
		if (Screen.height < 640) uiSclY = Screen.height/640f;	
		
		if(Screen.width < 800 || Screen.height < 480)
			useSmallFont = true;
		
		Debug.Log("PlatForm test begin begin  ---------------------------------------------------- ");
	
	#if UNITY_ANDROID	
		Debug.Log("UNITY_ANDROID");
	#elif UNITY_WIN
		Debug.Log("UNITY_WIN");
	#else
		Debug.Log("OTHERS");
	#endif
		
		Debug.Log("PlatForm test begin end  ---------------------------------------------------- ");
	}
	public static float x(float v){ return v * uiSclX;}
	public static float y(float v){ return v * uiSclY;}
	public static bool loadAllData()
	{
		if(Application.systemLanguage == SystemLanguage.Chinese)
			lan.lanIndex = 2;
		else
			lan.lanIndex = 0;
		
		Debug.Log("useSmallFont: " + useSmallFont+ "\t----------------------------------------------------\tlan.lanIndex: " + lan.lanIndex) ;
		
		if(useSmallFont)
			sfs.load("SkinFonts.xml");
		else
			sfs.load("SkinFonts.xml");
		
		lan.load("Language.xml");
		ppd.load("Props.xml");
		tkd.load("TankData.xml");
		
		preload();
		return true;
	}
	
	private static void preload()
	{
		mPropDatas.Clear();
		foreach(KeyValuePair<int, garvoTia.PreDefine.Prop> kvp in ppd.props)
		{
			PropData pd	= new PropData();
			pd.icon1		= Resources.Load("ui/" + kvp.Value.icon) as Texture2D;
			pd.icon2		= Resources.Load("ui/" + kvp.Value.btn) as Texture2D;
			pd.localName	= lan.str(kvp.Value.name);
			pd.localDesc	= lan.str(kvp.Value.desc);
			pd.type			= kvp.Value.type;
			pd.tmpl			= kvp.Value.tmpl;
			mPropDatas.Add(kvp.Key, pd);			
		}
		
		mTankDatas.Clear();
		foreach(KeyValuePair<KeyValuePair<int, int>, garvoTia.PreDefine.Tank> kvp in tkd.tanks)
		{
			TankSkin ts = new TankSkin();
			ts.skin 	= Resources.Load("tank/" + kvp.Value.skin) as Texture2D;
			ts.mesh		= Resources.Load("tank/" + kvp.Value.mesh) as GameObject;
			mTankDatas.Add(kvp.Key, ts);
		}
	}
	
	public static PropData prop(int tmpl)
	{
		PropData ppd = mPropDatas[0];
		if(!mPropDatas.TryGetValue(tmpl, out ppd))
			return mPropDatas[0];
		else
			return ppd;
	}
	
	public static TankSkin tank(int meshTmpl, int skinTmpl)
	{
		foreach(KeyValuePair<KeyValuePair<int, int>, TankSkin> kvp in mTankDatas)
		{
			if(kvp.Key.Key == meshTmpl)
			if(kvp.Key.Value == skinTmpl)
				return kvp.Value;
		}
		return null;
	}
}
