/*
 * Parses the two-level tank XML: each root child is a mesh with an id and name, and each nested
 * child is a skin id and name. One Tank is built per (mesh id, skin id) pair; DataMgr.preload
 * loads the assets for each pair and DataMgr.tank finds them by pair.
 */
using UnityEngine;

using garvoTia.PreDefine;
using System.Collections.Generic;

public class TankData : XmlDataReader
{
	public Dictionary<KeyValuePair<int, int>, Tank> tanks = new Dictionary<KeyValuePair<int, int>, Tank>();
	public TankData() : base()
	{}
		
	protected override void readDataImpl()
    {
        base.readDataImpl();

       foreach(XmlNode node in mXmlParser.root.childs)
       {
		   int mt 	= int.Parse(node.attrValues[0] as string);
		   string ms= node.attrValues[1] as string;
		   
		   foreach(XmlNode subnode in node.childs)
		   {
			   int tt 	= int.Parse(subnode.attrValues[0] as string);
			   string ts= subnode.attrValues[1] as string;
			   
           	   Tank tk		= new Tank();
		   	   tk.mesh      = ms;
		   	   tk.skin	  	= ts;
		   
		   	   // For example, mesh 1 with skins 3 and 4 gives the keys (1,3) and (1,4), both
		   	   // holding the same mesh name. A repeated pair throws ArgumentException.
		   	   tanks.Add(new KeyValuePair<int, int>(mt, tt), tk);
		   }
       }
    }
}
