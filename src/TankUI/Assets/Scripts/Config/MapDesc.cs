using System;
using UnityEngine;

/// <summary>
/// Map desc.
/// </summary>
[Serializable]
public class MapDesc {
	
	/// <summary>
	/// Being Serializable, Unity saves these fields inline within whichever component holds a
	/// MapDesc.
	/// </summary>
	public Texture			icon;
	public string			name;
	public string			str;
	
}
