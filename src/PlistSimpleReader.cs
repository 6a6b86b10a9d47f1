using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Reads the top dict of a plist: each key with its value as text (true and false for booleans).
/// </summary>
public static class PlistSimpleReader
{
	public static Dictionary<string, string> LoadPlist(string xml)
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml(xml);
		Dictionary<string, string> plist = new Dictionary<string, string>();
		string key = null;
		foreach (XmlNode node in document.SelectSingleNode("/plist/dict").ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element) continue;
			if (node.Name == "key") key = node.InnerText;
			else if (key != null) plist[key] = node.Name == "true" || node.Name == "false" ? node.Name : node.InnerText;
		}
		return plist;
	}
}
