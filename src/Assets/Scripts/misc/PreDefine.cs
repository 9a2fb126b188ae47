/*
 * Plain data holders for template-keyed definitions; every string field starts empty rather than
 * null, and Prop.type defaults to none.
 */
namespace garvoTia.PreDefine
{
	public class SkinFont {
		public int tmpl;
		public string skin = string.Empty;
		public string font = string.Empty;
	}

	
	public class Prop
    {
		public int tmpl;
		public string name = string.Empty;
		public string desc = string.Empty;
		public string icon = string.Empty;
		public string model = string.Empty;
		public string btn = string.Empty;
		public string type = "none";
	};

	public class Tank
    {
		public string mesh = string.Empty;
		public string skin = string.Empty;
	};
}
