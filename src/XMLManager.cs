/*
 * Reads and writes option values kept as XML files in the current directory under a root element
 * "Option". Loaded documents are cached by full path, so each file is parsed once and later
 * changes on disk are not picked up. Read returns a key's text, or else adds the key with the
 * default value, creating any missing parent nodes, and saves the file. A missing file is first
 * created with only the root, then read again. The int and float overloads convert the string
 * result.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

public class XMLManager
{
	private static XMLManager instance;
	private Dictionary<string, XmlDocument> dicDocument = new Dictionary<string, XmlDocument>();

	public XMLManager()
	{
	}

	/// <summary>
	/// Creates the shared instance on first call; the constructor is public, so other instances
	/// with their own caches can still exist.
	/// </summary>
	public static XMLManager GetInstance()
	{
		if(null == instance)
		{
			instance = new XMLManager();
		}

		return instance;
	}

	/// <summary>
	/// Returns true on a cache hit or after parsing an existing file, and false for an empty path
	/// or a missing file. Setting XmlResolver to null keeps the parser from fetching external
	/// resources.
	/// </summary>
	public bool Load(string filePath)
	{
		if(!string.IsNullOrEmpty(filePath))
		{
			if(dicDocument.ContainsKey(filePath))
			{
				return true;
			}
			else
			{
				FileInfo info = new FileInfo(filePath);
				if(info.Exists)
				{
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(filePath);
					dicDocument.Add(filePath, doc);
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Writes a fresh file: one elementListName root with an elementName child per dictionary,
	/// holding one element per key with its value as text.
	/// </summary>
	public void Write(List<Dictionary<string, string>> list, string filePath, string elementListName, string elementName)
	{
		XmlDocument doc = new XmlDocument();
		XmlElement element = doc.CreateElement(elementListName);

		foreach(Dictionary<string, string> dic in list)
		{
			XmlElement el = doc.CreateElement(elementName);

			foreach(KeyValuePair<string, string> item in dic)
			{
				XmlElement sub = doc.CreateElement(item.Key);
				sub.InnerText = item.Value;
				el.AppendChild(sub);
			}

			element.AppendChild(el);
		}

		doc.AppendChild(element);
		doc.Save(filePath);
	}

	/// <summary>
	/// Returns null when the file or node is missing; unlike Read, it never creates either.
	/// </summary>
	public string[] GetChildNodeNames(string fileName, string nodeName)
	{
		string[] ret = null;
		string _filePath = Directory.GetCurrentDirectory() + "/" + fileName;
		string _nodeName = "Option/" + nodeName;

		if(Load(_filePath))
		{
			XmlNode node = dicDocument[_filePath].SelectSingleNode("/" + _nodeName);

			if(null != node)
			{
				ret = new string[node.ChildNodes.Count];

				for(int i=0; i<node.ChildNodes.Count; i++)
				{
					ret[i] = node.ChildNodes[i].Name;
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// With nodeName "Sound" and key "BGM" missing, this builds /Option/Sound if needed, appends
	/// BGM holding the default text and saves, then returns the default.
	/// </summary>
	public string Read(string filePath, string nodeName, string key, string defaultValue)
	{
		string _filePath = Directory.GetCurrentDirectory() + "/" + filePath;
		string ret = defaultValue;
		string _nodeName = "Option/" + nodeName;
		// The last part of "Option/nodeName", the node that holds the key.
		string[] sub = _nodeName.Split('/');
		string tmpKey = sub[sub.Length - 1];

		if(Load(_filePath))
		{
			XmlNode node = dicDocument[_filePath].SelectSingleNode("/" + _nodeName);
			if(null != node && null != node.SelectSingleNode(key))
			{
				ret = node.SelectSingleNode(key).InnerText;
			}
			else
			{
				string s = string.Empty;
				XmlElement el = dicDocument[_filePath].CreateElement(key);
				el.InnerText = defaultValue;

				// Builds each missing ancestor in turn under the path built so far.
				for(int i=0; i<sub.Length; i++)
				{
					s += ("/" + sub[i]);
					if(null == dicDocument[_filePath].SelectSingleNode(s))
					{
						XmlElement root = dicDocument[_filePath].CreateElement(sub[i]);
						if (i == 0)
						{
							dicDocument[_filePath].AppendChild(root);
						}
						else
						{
							dicDocument[_filePath].SelectSingleNode(s.Remove(s.LastIndexOf('/'))).AppendChild(root);
						}
					}
				}

				dicDocument[_filePath].SelectSingleNode(_nodeName).AppendChild(el);
				dicDocument[_filePath].Save(_filePath);
			}
		}
		else
		{
			// A new file gets the root "Option" alone; reading again adds the key under its full
			// path.
			Write(new List<Dictionary<string, string>>(), _filePath, sub[0], tmpKey);
			ret = Read(filePath, nodeName, key, defaultValue);
		}

		return ret;
	}

	public int Read(string filePath, string nodeName, string key, int defaultValue)
	{
		// The default passes through as a string, so a value stored in the file that is not a
		// number makes this conversion throw.
		return Convert.ToInt32(Read(filePath, nodeName, key, defaultValue.ToString()));
	}

	public float Read(string filePath, string nodeName, string key, float defaultValue)
	{
		return float.Parse(Read(filePath, nodeName, key, defaultValue.ToString()));
	}
}
