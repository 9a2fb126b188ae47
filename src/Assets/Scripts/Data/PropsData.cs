/*
 * Parses the props XML: each root child gives a template id, icon, button and type from its
 * attributes, in that order. name and desc are language keys that DataMgr.preload resolves through
 * Languager.str.
 */
using UnityEngine;

using garvoTia.PreDefine;
using System.Collections.Generic;

public class PropsData : XmlDataReader
{
	public Dictionary<int, Prop> props = new Dictionary<int, Prop>();
	
	public PropsData() : base()
	{

	}

	protected override void readDataImpl()
    {
        base.readDataImpl();

       foreach(XmlNode node in mXmlParser.root.childs)
       {
           Prop temp        = new Prop();
           // int.Parse throws on a non-numeric id, and a repeated id makes props.Add throw.
           temp.tmpl        = int.Parse(node.attrValues[0] as string);
		   // For example, id 7 gives the keys "propname7" and "propdesc7".
		   temp.name		= "propname" + temp.tmpl.ToString();
		   temp.desc		= "propdesc" + temp.tmpl.ToString();
           temp.icon        = node.attrValues[1] as string;
           temp.btn         = node.attrValues[2] as string;
           temp.type        = node.attrValues[3] as string;
           props.Add(temp.tmpl, temp);
       }
    }
}
