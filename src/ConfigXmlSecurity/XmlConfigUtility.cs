/*
 * Keeps name/value settings in an XML file whose root element is wirentconfig, with one cfg
 * element per setting carrying name and value attributes, and also offers helpers that encrypt and
 * decrypt XML documents and files. The public read, write, rename and remove calls load the file,
 * find the cfg entry through one XPath builder, change the document in memory, and save it through
 * a temporary file. A missing file is created with an empty root when writing. Load, query and
 * save failures are caught and turned into a default value or false instead of exceptions. The
 * encryption helpers work on an XmlDocument through EncryptedXml, mapping a key name to a
 * symmetric algorithm, so decryption needs the same name and key.
 */
using System;

namespace ConfigXmlSecurity
{
    internal class XmlConfigUtility
    {

        /// <summary>
        /// Shared by every call in the process; DecryptXmlFile passes it as the algorithm mapped to
        /// keyName below.
        /// </summary>
        private static System.Security.Cryptography.TripleDESCryptoServiceProvider tripleDes = new System.Security.Cryptography.TripleDESCryptoServiceProvider();

        /// <summary>
        /// DecryptXmlFile maps this name to tripleDes, so it only decrypts EncryptedData whose
        /// KeyName carries this string.
        /// </summary>
        private static string keyName = "1138930626";

        /// <summary>
        /// Gives the directory of the assembly holding this class; if reading Location throws, it
        /// falls back to the Windows Forms startup path.
        /// </summary>
        private static string GetAssemblyDirectory()
        {
            try
            {
                return System.IO.Path.GetDirectoryName(typeof(XmlConfigUtility).Assembly.Location);
            }
            catch
            {
                return System.Windows.Forms.Application.StartupPath;
            }
        }

        /// <summary>
        /// Returns false for a null or whitespace-only path or root name, or when the save throws.
        /// The declaration goes first and the root last, which AppendElement relies on when it
        /// takes the document's LastChild as the root.
        /// </summary>
        private static bool CreateXmlFile(string path, string rootName)
        {
            if (path == null || path.Trim() == "")
            {
                return false;
            }
            if (rootName == null || rootName.Trim() == "")
            {
                return false;
            }
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null));
            // The root is created with an empty namespace so the unprefixed "/wirentconfig/..."
            // paths in CfgXPath match it.
            xmlDocument.AppendChild(xmlDocument.CreateNode(System.Xml.XmlNodeType.Element, rootName, ""));
            try
            {
                xmlDocument.Save(path);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both a missing file and a file that fails to parse come back as null, so callers check a
        /// single value.
        /// </summary>
        private static System.Xml.XmlDocument LoadXmlDocument(string path)
        {
            if (System.IO.File.Exists(path) == false)
            {
                return null;
            }
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // With no resolver, DTDs and external entities referenced by the file are not fetched
            // during Load.
            xmlDocument.XmlResolver = null;
            try
            {
                xmlDocument.Load(path);
            }
            catch
            {
                return null;
            }
            return xmlDocument;
        }

        /// <summary>
        /// Returns false for a null document or when either step throws, and true only once the
        /// temporary file has taken the target name.
        /// </summary>
        private static bool SaveXmlDocument(System.Xml.XmlDocument document, string path)
        {
            if (document == null)
            {
                return false;
            }
            try
            {
                // Saved beside the old file first. If Save throws, false is returned and the old
                // file stays as it was.
                document.Save(path + ".tmp");
            }
            catch
            {
                return false;
            }
            try
            {
                // File.Move without an overwrite flag throws when the target exists, so the old
                // file is deleted first. If Move then fails, false is returned and the new content
                // stays in path.tmp.
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                System.IO.File.Move(path + ".tmp", path);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null node, or an XPath that fails to compile or evaluate, yields null instead of an
        /// exception.
        /// </summary>
        private static System.Xml.XmlNode SelectSingleNode(System.Xml.XmlNode node, string xpath)
        {
            if (node == null)
            {
                return null;
            }
            System.Xml.XmlNode xmlNode;
            try
            {
                xmlNode = node.SelectSingleNode(xpath);
            }
            catch
            {
                xmlNode = null;
            }
            return xmlNode;
        }

        /// <summary>
        /// Same guard as SelectSingleNode, returning null for a null node or a failing XPath.
        /// </summary>
        private static System.Xml.XmlNodeList SelectNodes(System.Xml.XmlNode node, string xpath)
        {
            if (node == null)
            {
                return null;
            }
            System.Xml.XmlNodeList result;
            try
            {
                result = node.SelectNodes(xpath);
            }
            catch
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Any exception, including the one from a null parent, makes the result null, which
        /// SetAttribute later turns into false.
        /// </summary>
        private static System.Xml.XmlNode AppendElement(System.Xml.XmlNode parent, string elementName)
        {
            System.Xml.XmlNode result;
            try
            {
                System.Xml.XmlDocument xmlDocument = null;
                // OwnerDocument is null for an XmlDocument itself, so a document parent is used
                // directly. A document can hold only one element, so the new element goes under
                // its LastChild, the root in files made by CreateXmlFile.
                if (parent.GetType() != typeof(System.Xml.XmlDocument))
                {
                    xmlDocument = parent.OwnerDocument;
                }
                else
                {
                    xmlDocument = (parent as System.Xml.XmlDocument);
                }
                System.Xml.XmlNode xmlNode = xmlDocument.CreateNode(System.Xml.XmlNodeType.Element, elementName, string.Empty);
                if (parent.GetType() == typeof(System.Xml.XmlDocument))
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
        /// Reuses an existing attribute of that name or creates and appends one. Returns false only
        /// for a null node or a node with no owner document.
        /// </summary>
        private static bool SetAttribute(System.Xml.XmlNode node, string attributeName, string value)
        {
            if (node == null)
            {
                return false;
            }
            System.Xml.XmlAttribute xmlAttribute = (node.Attributes.GetNamedItem(attributeName) as System.Xml.XmlAttribute);
            if (xmlAttribute == null)
            {
                System.Xml.XmlDocument xmlDocument = node.OwnerDocument;
                if (xmlDocument == null)
                {
                    return false;
                }
                xmlAttribute = xmlDocument.CreateAttribute(attributeName);
                node.Attributes.Append(xmlAttribute);
            }
            xmlAttribute.Value = value;
            return true;
        }

        private static string CfgXPath(string name)
        {
            // The name sits inside double quotes, or single quotes if it holds a double quote.
            return string.Format(name.Contains("\"") ? "/wirentconfig/cfg[@name='{0}']" : "/wirentconfig/cfg[@name=\"{0}\"]", name);
        }

        /// <summary>
        /// Returns the value attribute of the first cfg whose name matches. It returns defaultValue
        /// when the file is missing or unparseable, when no entry matches, or when the entry has no
        /// value attribute.
        /// </summary>
        public static string ReadSetting(string name, string defaultValue, string path)
        {
            if (System.IO.File.Exists(path) == false)
            {
                return defaultValue;
            }
            System.Xml.XmlDocument xmlDocument = LoadXmlDocument(path);
            if (xmlDocument == null)
            {
                return defaultValue;
            }
            // A name holding both kinds of quote makes the XPath invalid; SelectSingleNode then
            // yields null and the default is returned.
            System.Xml.XmlNode xmlNode = SelectSingleNode(xmlDocument, CfgXPath(name));
            if (xmlNode == null)
            {
                return defaultValue;
            }
            System.Xml.XmlNode valueAttribute = xmlNode.Attributes.GetNamedItem("value");
            if (valueAttribute == null)
            {
                return defaultValue;
            }
            // The loaded document is written back before returning. The save result is ignored, so
            // the value is returned even if saving fails.
            SaveXmlDocument(xmlDocument, path);
            return valueAttribute.Value;
        }

        /// <summary>
        /// Example: name 42 is looked up as the string "42".
        /// </summary>
        public static string ReadSetting(int name, string defaultValue, string path)
        {
            return ReadSetting(name.ToString(), defaultValue, path);
        }

        /// <summary>
        /// Updates the first entry with this name or appends a new cfg under the root. If the file
        /// exists but cannot be parsed, LoadXmlDocument gives null, AppendElement catches the
        /// failure and returns null, and SetAttribute returns false, so the call returns false
        /// without touching the file.
        /// </summary>
        public static bool WriteSetting(string name, string value, string path)
        {
            if (System.IO.File.Exists(path) == false)
            {
                if (CreateXmlFile(path, "wirentconfig") == false)
                {
                    return false;
                }
            }
            System.Xml.XmlDocument xmlDocument = LoadXmlDocument(path);
            System.Xml.XmlNode xmlNode = SelectSingleNode(xmlDocument, CfgXPath(name));
            if (xmlNode == null)
            {
                xmlNode = AppendElement(xmlDocument, "cfg");
            }
            // A newly appended element needs its name here; on an existing match this rewrites the
            // same name.
            if (SetAttribute(xmlNode, "name", name) == false)
            {
                return false;
            }
            if (SetAttribute(xmlNode, "value", value) == false)
            {
                return false;
            }
            return SaveXmlDocument(xmlDocument, path);
        }

        public static bool WriteSetting(int name, string value, string path)
        {
            return WriteSetting(name.ToString(), value, path);
        }

        /// <summary>
        /// Finds the entry by lookupName and writes newName and value onto it. Example: lookupName
        /// "3" and newName "4" turn cfg name="3" into name="4". When lookupName is not found, a new
        /// entry named newName is appended instead. An entry already named newName is left alone,
        /// so two entries can then share a name, and reads return the first in document order.
        /// </summary>
        public static bool WriteSettingEntry(string lookupName, string newName, string value, string path)
        {
            if (System.IO.File.Exists(path) == false)
            {
                if (CreateXmlFile(path, "wirentconfig") == false)
                {
                    return false;
                }
            }
            System.Xml.XmlDocument xmlDocument = LoadXmlDocument(path);
            System.Xml.XmlNode xmlNode = SelectSingleNode(xmlDocument, CfgXPath(lookupName));
            if (xmlNode == null)
            {
                xmlNode = AppendElement(xmlDocument, "cfg");
            }
            if (SetAttribute(xmlNode, "name", newName) == false)
            {
                return false;
            }
            if (SetAttribute(xmlNode, "value", value) == false)
            {
                return false;
            }
            return SaveXmlDocument(xmlDocument, path);
        }

        public static bool WriteSettingEntry(int lookupName, int newName, string value, string path)
        {
            return WriteSettingEntry(lookupName.ToString(), newName.ToString(), value, path);
        }

        /// <summary>
        /// Returns false when the file is missing or unreadable, or when no entry matches.
        /// Otherwise it removes the first matching entry and returns the save result.
        /// </summary>
        public static bool RemoveSetting(string name, string path)
        {
            if (System.IO.File.Exists(path) == false)
            {
                return false;
            }
            System.Xml.XmlDocument xmlDocument = LoadXmlDocument(path);
            if (xmlDocument == null)
            {
                return false;
            }
            System.Xml.XmlNode xmlNode = SelectSingleNode(xmlDocument, CfgXPath(name));
            if (xmlNode == null)
            {
                return false;
            }
            // The XPath shape makes the matched cfg a direct child of wirentconfig, so RemoveChild
            // on the root finds it.
            System.Xml.XmlNode root = xmlDocument.SelectSingleNode("/wirentconfig");
            root.RemoveChild(xmlNode);
            return SaveXmlDocument(xmlDocument, path);
        }

        public static bool RemoveSetting(int name, string path)
        {
            return RemoveSetting(name.ToString(), path);
        }


        #region 加密一个XML中一个指定的元素

        /// <summary>
        /// 使用SymmetricAlgorithm加密一个XML文档的根元素
        /// <remarks>
        /// 根元素将被替换为EncryptedData元素，其中包含密钥名字和密文。
        /// </remarks>
        /// </summary>
        /// <param name="document">要加密的XmlDocument. </param>
        /// <param name="algorithm">加密的算法密钥. </param>
        /// <param name="keyName">密钥名字</param>
        public static void EncryptXmlDocument(System.Xml.XmlDocument document, System.Security.Cryptography.SymmetricAlgorithm algorithm, string keyName)
        {
            // Throws ArgumentNullException for a null document or algorithm, and XmlException when
            // the document has no root element.
            System.Xml.XmlElement xmlElement;

            if (document == null)
                throw new System.ArgumentNullException("Doc");
            if (algorithm == null)
                throw new System.ArgumentNullException("Alg");

            xmlElement = document.DocumentElement;

            //check the element exists or not
            if (xmlElement == null)
            {
                throw new System.Xml.XmlException("The specified element was not found");
            }
            System.Security.Cryptography.Xml.EncryptedXml exml;
            //create a new instance of EncryptedXml class
            exml = new System.Security.Cryptography.Xml.EncryptedXml();

            //add a key-name mapping.
            exml.AddKeyNameMapping(keyName, algorithm);

            //encrypt the root element
            System.Security.Cryptography.Xml.EncryptedData data;

            // Encrypt picks the algorithm through the key-name mapping and records keyName in the
            // EncryptedData key info, which lets DecryptXmlDocument find the key by name later.
            data = exml.Encrypt(xmlElement, keyName);

            // Passing false replaces the whole element, tag included, so the document's root
            // becomes the EncryptedData element.
            System.Security.Cryptography.Xml.EncryptedXml.ReplaceElement(xmlElement, data, false);

        }

        /// <summary>
        /// 加密配置文件
        /// </summary>
        /// <param name="path">文件路径</param>
        public static void EncryptConfigFile(string path)
        {
            // Both file methods key a new DesCipher the same way, with SetKeyText taking
            // GetDefaultKey, before working on the file in place.
            App.Security.DesCipher obj = new App.Security.DesCipher();
            obj.SetKeyText(obj.GetDefaultKey());
            obj.EncryptFileInPlace(path);
        }

        /// <summary>
        /// 解密配置文件
        /// </summary>
        /// <param name="path">文件路径</param>
        public static void DecryptConfigFile(string path)
        {
            // Uses the same key setup as EncryptConfigFile before working on the file in place.
            App.Security.DesCipher obj = new App.Security.DesCipher();
            obj.SetKeyText(obj.GetDefaultKey());
            obj.DecryptFileInPlace(path);
        }

        #endregion


        #region 用SymmetricAlgorithm对称算法加密一个XML文档的一个指定的类型的元素
        /// <summary>
        /// 使用SymmetricAlgorithm加密XML文档中第一个指定名字的元素
        /// <remarks>
        /// 该元素将被替换为EncryptedData元素，其中包含密钥名字和密文。
        ///</remarks>
        /// </summary>
        /// <param name="document">要加密的XmlDocument. </param>
        /// <param name="elementName">要加密元素的名字</param>
        /// <param name="algorithm">用来加密的对称算法 </param>
        /// <param name="keyName">密钥的名字 </param>
        public static void EncryptElement(System.Xml.XmlDocument document, string elementName, System.Security.Cryptography.SymmetricAlgorithm algorithm, string keyName)
        {
            if (document == null)
                throw new System.ArgumentNullException("Doc");
            if (elementName == null)
                throw new System.ArgumentNullException("Element");
            if (algorithm == null)
                throw new System.ArgumentNullException("Alg");


            // The XmlNodeList indexer returns null past the end, so an absent element name reaches
            // the XmlException below instead of an index error. Only the first match in document
            // order is encrypted. Once it is replaced, the next call with the same name reaches
            // the following match.
            System.Xml.XmlElement xmlElement;

            //找出第一个指定名字的元素
            xmlElement = (document.GetElementsByTagName(elementName)[0] as System.Xml.XmlElement);

            //检测是否存在
            if (xmlElement == null)
            {
                throw new System.Xml.XmlException("The specified element was not found");
            }

            System.Security.Cryptography.Xml.EncryptedXml exml;
            //创建一个EncryptedXml类的对象
            exml = new System.Security.Cryptography.Xml.EncryptedXml();

            //设置一个key-name映射
            exml.AddKeyNameMapping(keyName, algorithm);

            //加密元素
            System.Security.Cryptography.Xml.EncryptedData data;

            data = exml.Encrypt(xmlElement, keyName);

            // The matched element, tag included, is replaced by EncryptedData, so its name no
            // longer appears in the document.
            System.Security.Cryptography.Xml.EncryptedXml.ReplaceElement(xmlElement, data, false);
        }

        #endregion


        #region 用SymmetricAlgorithm对称算法解密一个XML文档中的所有被加密的元素 
        /// <summary>
        /// 由具有相应密钥名称的对称算法解密XML文档中
        /// <remarks>
        /// 加密时必须使用相同的算法、对称密钥和密钥名称。
        /// </remarks>
        /// </summary>
        /// <param name="document">XmlDocument 要解密的XmlDocument </param>
        /// <param name="algorithm">用于加密对称算法</param>
        /// <param name="keyName">用于加密密钥的名称</param>
        public static void DecryptXmlDocument(System.Xml.XmlDocument document, System.Security.Cryptography.SymmetricAlgorithm algorithm, string keyName)
        {
            if (document == null)
                throw new System.ArgumentNullException("Doc");
            if (algorithm == null)
                throw new System.ArgumentNullException("Alg");
            if (keyName == null)
                throw new System.ArgumentNullException("KeyName");

            //创建一个EncryptedXml的实例
            System.Security.Cryptography.Xml.EncryptedXml exml;

            // The document is bound at construction, so DecryptDocument replaces every
            // EncryptedData element it finds in place, resolving each one's key through the
            // KeyName mapping added next.
            exml = new System.Security.Cryptography.Xml.EncryptedXml(document);

            //添加一个密钥-名称映射
            exml.AddKeyNameMapping(keyName, algorithm);

            //解密文档
            exml.DecryptDocument();
        }
        #endregion

        /// <summary>
        /// 解密XML文件
        /// </summary>
        /// <param name="path">文件路径</param>
        public static void DecryptXmlFile(string path)
        {
            // Unlike the setting helpers, exceptions from Load, decryption or Save reach the
            // caller here.
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(path);
            DecryptXmlDocument(xmlDocument, tripleDes, keyName);
            // Overwrites the file directly instead of going through the temporary-file route of
            // SaveXmlDocument.
            xmlDocument.Save(path);
        }

    }
}
