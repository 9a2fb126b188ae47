/*
 * Parses the skin-font XML into skinFonts, keyed by template id, with each entry naming a skin and
 * a font asset. Languager._loadSkinsAndFonts loads these from "skins/" and "fonts/" and uses the
 * id as an array index.
 */
using UnityEngine;

using garvoTia.PreDefine;
using System.Collections.Generic;

public class SkinFonts : XmlDataReader
{
	public Dictionary<int, SkinFont> skinFonts = new Dictionary<int, SkinFont>();
	public SkinFonts() : base()
	{}
		
	protected override void readDataImpl()
    {
        base.readDataImpl();

       foreach(XmlNode node in mXmlParser.root.childs)
       {
           SkinFont sf        = new SkinFont();
           // Ids must be unique and numeric, and must run from 0 upward because Languager indexes
           // its skins array by them.
           sf.tmpl        	  = int.Parse(node.attrValues[0] as string);
		   sf.skin			  = node.attrValues[1] as string;
		   sf.font			  = node.attrValues[2] as string;
           skinFonts.Add(sf.tmpl, sf);
		   // Logs each parsed entry.
		   Debug.Log("sf.tmpl:\t" + sf.tmpl +"\t\t------------------------ sf.skin: " + sf.skin 
				+"\t------------------------ sf.font: " + sf.font +"\t------------------------------------------");
       }
    }
}
