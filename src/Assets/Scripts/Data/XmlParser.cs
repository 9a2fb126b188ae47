/*
 * Turns an XML string into a tree of XmlNode: each element keeps its attribute values in order
 * without their names, its child elements recursively, and its text and CDATA joined into value;
 * comments and other nodes are dropped.
 */
using System.Collections;
using System.Collections.Generic;

public class XmlNode
{
	public string value = string.Empty;
	public ArrayList attrValues = new ArrayList();
	public List<XmlNode> childs = new List<XmlNode>();
}

public class XmlParser
{
	public XmlNode root = null;

	public void readString(string text)
	{
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		// LoadXml throws on text that is not well-formed XML, and root then keeps its old value.
		doc.LoadXml(text);
		root = read(doc.DocumentElement);
	}

	private XmlNode read(System.Xml.XmlElement e)
	{
		XmlNode node = new XmlNode();
		foreach (System.Xml.XmlAttribute a in e.Attributes)
			node.attrValues.Add(a.Value);
		foreach (System.Xml.XmlNode c in e.ChildNodes)
		{
			if (c is System.Xml.XmlElement)
				node.childs.Add(read((System.Xml.XmlElement)c));
			else if (c is System.Xml.XmlText || c is System.Xml.XmlCDataSection)
				node.value += c.Value;
		}
		return node;
	}
}
