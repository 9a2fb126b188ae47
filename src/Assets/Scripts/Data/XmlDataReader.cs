using UnityEngine;

using System.IO;

public class XmlDataReader
{
	protected XmlParser	mXmlParser 	= new XmlParser();
	protected string 	mFileName 	= string.Empty;
	protected string 	mFilePath 	= string.Empty;
	protected string 	mVersion 	= "1.0.0";
		
	public XmlDataReader()
	{ 
	}
	
	protected virtual void readDataImpl()
	{
		mVersion = mXmlParser.root.attrValues[0] as string;
		Debug.Log("Current Language Version : " + mVersion);
	}
	
    public virtual bool load(string name)
    {
		Debug.Log(name);		
#if UNITY_EDITOR		
		mFilePath = "file://"+Application.dataPath+"/Resources/data/";
#else		
		mFilePath = "jar:file://"+Application.dataPath+"!/assets/";
#endif		
        mFileName = name;
		mFileName = Path.Combine(mFilePath, mFileName);
        WWW www = new WWW(mFileName);
        while (!www.isDone){}
        mXmlParser.readString(www.text);
        www.Dispose();
        readDataImpl();
        return true;
    }
}
