/*
 * Loads localized strings from XML, along with UI assets from Resources: one GUI skin per entry in
 * DataMgr.sfs, plus flag and rank textures. load fills skins and fonts, flags and ranks, then the
 * base load parses the file and calls readDataImpl, which maps each key to its list of
 * translations. DataMgr.sfs must be loaded before load runs, because _loadSkinsAndFonts reads its
 * entries. Lookups fall back instead of failing: str returns the key itself, ctryFlag a random
 * flag, and rankIcon the first icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

public class Languager : XmlDataReader
{
	/// <summary>
	/// Selects both the translation column in strs and the slot in skins. DataMgr sets it to 2 for
	/// Chinese and 0 otherwise.
	/// </summary>
	public int lanIndex = 0;
	
	protected GUISkin[]				 		skins;
	protected ArrayList 			 		fonts;
	/// <summary>
	/// OrderedDictionary allows lookup by name and by position; the fallbacks below use the
	/// positional form.
	/// </summary>
	protected OrderedDictionary          	ctryFlags 	= new OrderedDictionary();
	protected OrderedDictionary				rankIcons	= new OrderedDictionary();
	protected Dictionary<string,ArrayList>  strs        = new Dictionary<string,ArrayList>();
	protected Dictionary<int, string>		lanNames	= new Dictionary<int, string>();
	
	public Languager()
	{
	}

	public override bool load(string name)
	{
		_loadSkinsAndFonts();
		_loadFlags();
		_loadRansIcons();
		return base.load(name);
	}
	
	private void _loadRansIcons()
	{
		rankIcons.Clear();
		
		Object[] flags	= Resources.LoadAll("ranks");
		int count		= flags.Length;
		for (int j = 0; j < count; ++j)
		{
			Texture flag = flags[j] as Texture;
			rankIcons.Add(flag.name, flag);
		}		
	}
	
	private void _loadFlags()
	{
		ctryFlags.Clear();
		
		Object[] flags	= Resources.LoadAll("flags1");
		int count		= flags.Length;
		for (int j = 0; j < count; ++j)
		{
			Texture flag = flags[j] as Texture;
			ctryFlags.Add(flag.name, flag);
		}
	}
	
	private void _loadSkinsAndFonts()
	{		
		// Entries are stored by sf.Key, so the keys must run from 0 to Count-1. For example, keys
		// 0, 1 and 2 fill an array of three; a key of 3 would throw IndexOutOfRangeException.
		skins = new GUISkin[DataMgr.sfs.skinFonts.Count];
		fonts = new ArrayList();
		
		foreach(KeyValuePair<int, garvoTia.PreDefine.SkinFont> sf in DataMgr.sfs.skinFonts)
		{
			Font tmpFont	= Resources.Load("fonts/" + sf.Value.font) as Font;
			GUISkin tmpSkin	= Resources.Load("skins/" + sf.Value.skin) as GUISkin;
			tmpSkin.font 	= tmpFont;
			tmpSkin.textField.font	= tmpFont;
			tmpSkin.box.font		= tmpFont;
			tmpSkin.label.font		= tmpFont;
			tmpSkin.button.font	 	= tmpFont;			
			skins[sf.Key] = tmpSkin;
			// Each distinct font is kept once, in first-seen order, which is the order strFont
			// searches.
			if(!fonts.Contains(tmpFont))
				fonts.Add(tmpFont);
		}
	}

	protected override void readDataImpl()
    {
        base.readDataImpl();
		
        foreach (XmlNode node in mXmlParser.root.childs)
        {	
			ArrayList temp1 = new ArrayList();
			foreach(XmlNode node1 in node.childs)
			{
				temp1.Add(node1.value);
			}
            // The first attribute is the key; a repeated key makes Dictionary.Add throw
            // ArgumentException.
            this.strs.Add(node.attrValues[0] as string, temp1);
        }
    }

	public GUISkin skin()
	{
		return skins[lanIndex];
	}	
	
	public string str(string key)
    {
		ArrayList tmp;			
		// Each entry needs at least lanIndex+1 child values, so lanIndex 2 needs three
		// translations.
		if(strs.TryGetValue(key, out tmp))			
        	return tmp[lanIndex] as string;
		else
			return key;
    }
	
	/// <summary>
	/// Returns the first font in fonts that contains every character of str, or null if str is
	/// empty or no font matches. For "abc", a font lacking 'c' stops with k=2, which is not 3, so
	/// the next font is tried.
	/// </summary>
	public Font strFont(string str)
    {
		if(str.Length <= 0)
			return null;		
		
		Font usrFont = null;		
		foreach(Font tmp in fonts)
		{
			int k = 0;
			for(int i = 0; i< str.Length; i++)
			{
				if( !tmp.HasCharacter( str[i] ))
				break;
				k++;
			}
			if(k == str.Length)
			{
				usrFont = tmp;
				break;
			}
		}
		return usrFont;	
    }
	
	public Texture ctryFlag(string ctry)
	{
		ctry = ctry.ToLower();
		Texture tmp = null;			
		// ctry is lowercased before lookup, so flag asset names must be lowercase to match.
		if(!ctryFlags.Contains(ctry))
			tmp = ctryFlags[UnityEngine.Random.Range(0, ctryFlags.Count)] as Texture;
		else
			tmp = ctryFlags[ctry] as Texture;
		return tmp;
	}
	
	public Texture rankIcon(string rank)
	{
		rank = rank.ToLower();
		Texture tmp = null;			
		// An unknown rank gets the first loaded icon.
		if(!rankIcons.Contains(rank))
			tmp = rankIcons[0] as Texture;
		else
			tmp = rankIcons[rank] as Texture;
		return tmp;
	}
}
