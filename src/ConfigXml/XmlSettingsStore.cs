/*
 * Keeps named string settings as Param elements with Name and Value attributes under a UserConfig
 * root in an XML file, and reads them back as strings, ints, floats or bools. Each public call
 * resolves the file from SettingsFileName; while it still holds its initial value, that value is
 * used as a file name in the directory of the assembly holding Program. ReadString loads the whole
 * file on each call and falls back to the default at every failed step. WriteSetting creates the
 * file if absent, updates or appends the Param, then saves.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Launcher;

namespace ConfigXml
{
	internal class XmlSettingsStore
	{
		/// <summary>
		/// Falls back to Application.StartupPath if reading the assembly location throws.
		/// </summary>
		private static string GetBaseDirectory()
		{
			string result;
			try
			{
				result = Path.GetDirectoryName(typeof(Program).Assembly.Location);
			}
			catch
			{
				result = Application.StartupPath;
			}
			return result;
		}

		/// <summary>
		/// Writes a UTF-8 declaration and an empty root element; returns false for a blank path or
		/// name, or if saving throws.
		/// </summary>
		private static bool CreateXmlFile(string path, string rootName)
		{
			bool result;
			if (string.IsNullOrWhiteSpace(path))
			{
				result = false;
			}
			else
			{
				if (string.IsNullOrWhiteSpace(rootName))
				{
					result = false;
				}
				else
				{
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null));
					xmlDocument.AppendChild(xmlDocument.CreateNode(XmlNodeType.Element, rootName, ""));
					try
					{
						xmlDocument.Save(path);
						result = true;
					}
					catch
					{
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null both for a missing file and for one that fails to parse, so callers cannot
		/// tell the two apart.
		/// </summary>
		private static XmlDocument LoadDocument(string path)
		{
			XmlDocument result;
			if (!File.Exists(path))
			{
				result = null;
			}
			else
			{
				XmlDocument xmlDocument = new XmlDocument();
				try
				{
					xmlDocument.Load(path);
				}
				catch
				{
					return null;
				}
				result = xmlDocument;
			}
			return result;
		}

		private static bool SaveDocument(XmlDocument document, string path)
		{
			bool result;
			if (document == null)
			{
				result = false;
			}
			else
			{
				try
				{
					// Saved beside the old file first, so a failed save leaves the old file as it was.
					document.Save(path + ".tmp");
				}
				catch
				{
					return false;
				}
				try
				{
					// File.Move does not overwrite an existing target, so the old file is deleted
					// first.
					if (File.Exists(path))
					{
						File.Delete(path);
					}
					File.Move(path + ".tmp", path);
				}
				catch
				{
					return false;
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// An invalid XPath or a null node yields null, which callers treat the same as "no such
		/// setting".
		/// </summary>
		private static XmlNode SelectNode(XmlNode node, string xpath)
		{
			XmlNode result;
			if (node == null)
			{
				result = null;
			}
			else
			{
				XmlNode xmlNode;
				try
				{
					xmlNode = node.SelectSingleNode(xpath);
				}
				catch
				{
					xmlNode = null;
				}
				result = xmlNode;
			}
			return result;
		}

		private static XmlNodeList SelectNodes(XmlNode node, string xpath)
		{
			XmlNodeList result;
			if (node == null)
			{
				result = null;
			}
			else
			{
				XmlNodeList xmlNodeList;
				try
				{
					xmlNodeList = node.SelectNodes(xpath);
				}
				catch
				{
					xmlNodeList = null;
				}
				result = xmlNodeList;
			}
			return result;
		}

		/// <summary>
		/// For a document parent the new element goes under its LastChild, which is the root only
		/// because CreateXmlFile adds the declaration before the root.
		/// </summary>
		private static XmlNode AppendElement(XmlNode parent, string name)
		{
			XmlNode result;
			try
			{
				XmlDocument xmlDocument = null;
				if (parent.GetType() != typeof(XmlDocument))
				{
					xmlDocument = parent.OwnerDocument;
				}
				else
				{
					xmlDocument = (parent as XmlDocument);
				}
				XmlNode xmlNode = xmlDocument.CreateNode(XmlNodeType.Element, name, string.Empty);
				if (parent.GetType() == typeof(XmlDocument))
				{
					xmlDocument.LastChild.AppendChild(xmlNode);
				}
				else
				{
					parent.AppendChild(xmlNode);
				}
				result = xmlNode;
			}
			catch
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Overwrites the attribute if present, otherwise creates and appends it; a node without an
		/// owner document gives false.
		/// </summary>
		private static bool SetAttribute(XmlNode node, string name, string value)
		{
			bool result;
			XmlDocument document;
			XmlAttribute xmlAttribute;
			if (node == null)
			{
				result = false;
			}
			else
			{
				xmlAttribute = (node.Attributes.GetNamedItem(name) as XmlAttribute);
				if (xmlAttribute == null)
				{
					document = node.OwnerDocument;
					if (document == null)
					{
						return false;
					}
					xmlAttribute = document.CreateAttribute(name);
					node.Attributes.Append(xmlAttribute);
				}
				xmlAttribute.Value = value;
				result = true;
			}
			return result;
		}

		/// <summary>
		/// The default goes through ReadString as text, so a missing key with default 5 returns "5"
		/// and parses back to 5.
		/// </summary>
		public static int ReadInt(string key, int defaultValue)
		{
			string text = ReadString(key, defaultValue.ToString());
			int result;
			try
			{
				result = int.Parse(text);
			}
			catch
			{
				result = defaultValue;
			}
			return result;
		}

		public static float ReadFloat(string key, float defaultValue)
		{
			string text = ReadString(key, defaultValue.ToString());
			float result;
			try
			{
				result = float.Parse(text);
			}
			catch
			{
				result = defaultValue;
			}
			return result;
		}

		public static bool ReadBool(string key, bool defaultValue)
		{
			// bool.Parse accepts "True" or "False" in any case, matching what bool.ToString
			// writes.
			string text = ReadString(key, defaultValue.ToString());
			bool result;
			try
			{
				result = bool.Parse(text);
			}
			catch
			{
				result = defaultValue;
			}
			return result;
		}

		public static string ReadString(string key, string defaultValue)
		{
			string result;
			string text = SettingsFileName;
			// Only the initial value of SettingsFileName triggers the base-directory path; any
			// other value is used as given.
			if (text == "无附加目录")
			{
				text = string.Format("{0}\\{1}", XmlSettingsStore.GetBaseDirectory(), XmlSettingsStore.SettingsFileName);
			}
			if (!File.Exists(text))
			{
				result = defaultValue;
			}
			else
			{
				XmlDocument xmlDocument = XmlSettingsStore.LoadDocument(text);
				if (xmlDocument == null)
				{
					result = defaultValue;
				}
				else
				{
					// Only the first Param whose Name matches is read; later duplicates are
					// ignored.
					string xpath = string.Format("/UserConfig/Param[@Name='{0}']", key);
					XmlNode xmlNode = XmlSettingsStore.SelectNode(xmlDocument, xpath);
					if (xmlNode == null)
					{
						result = defaultValue;
					}
					else
					{
						XmlAttribute xmlAttribute = xmlNode.Attributes.GetNamedItem("Value") as XmlAttribute;
						if (xmlAttribute == null)
						{
							result = defaultValue;
						}
						else
						{
							result = xmlAttribute.Value;
						}
					}
				}
			}
			return result;
		}

		public static bool WriteSetting(string key, string value)
		{
			bool result;
			string text = SettingsFileName;
			if (text == "无附加目录")
			{
				text = string.Format("{0}\\{1}", XmlSettingsStore.GetBaseDirectory(), XmlSettingsStore.SettingsFileName);
			}
			if (!File.Exists(text))
			{
				if (!XmlSettingsStore.CreateXmlFile(text, "UserConfig"))
				{
					return false;
				}
			}
			// If the file cannot be parsed this is null, and the following steps return false
			// without saving.
			XmlDocument xmlDocument = XmlSettingsStore.LoadDocument(text);
			string xpath = string.Format("/UserConfig/Param[@Name='{0}']", key);
			XmlNode xmlNode = XmlSettingsStore.SelectNode(xmlDocument, xpath);
			if (xmlNode == null)
			{
				xmlNode = XmlSettingsStore.AppendElement(xmlDocument, "Param");
			}
			// Name is set again even on an existing node, so new and found nodes take the same
			// path.
			if (!XmlSettingsStore.SetAttribute(xmlNode, "Name", key))
			{
				result = false;
			}
			else
			{
				if (!XmlSettingsStore.SetAttribute(xmlNode, "Value", value))
				{
					result = false;
				}
				else
				{
					result = XmlSettingsStore.SaveDocument(xmlDocument, text);
				}
			}
			return result;
		}

		public static string SettingsFileName = "无附加目录";
	}
}
