/*
 * Builds a machine key from disk, volume and network adapter data and checks it against a key read
 * from an encrypted file next to the program. It can also look up a server address from a remote
 * XML list. ComputeMachineKey and IsKeyValid share one pattern: hash a concatenation of hardware
 * values with MD5 and cut the hex text into five 5-character groups. LoadLicenseFile must run
 * before IsKeyValid, because it fills ExpectedKey. ResolveEndpoint and MeasureResponseTime both go
 * through FetchServer, which downloads, decrypts and parses the list, then decrypts the matching
 * entry with DecryptServer.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Management;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Net;
using System.Windows.Forms;
using App.Security;

namespace MachineLicense
{
    /// <summary>
    /// Holds license state in public fields that the methods below fill in. Every hardware query
    /// goes through WMI or a native volume call, so each getter call queries the system again.
    /// </summary>
    internal class MachineIdentity
    {
        #region 字段
        /// <summary>
        /// Readable hardware text for display, rebuilt on each ComputeMachineKey call.
        /// </summary>
        public string HardwareSummary;
        /// <summary>
        /// Set only by IsKeyValid, and only when a candidate key equals ExpectedKey.
        /// </summary>
        public string ValidKey;
        /// <summary>
        /// Parsed by LoadLicenseFile from the decrypted file text, as the span between two marker
        /// positions.
        /// </summary>
        public string ExpectedKey;
        public string FileSuffix;
        public string FilePrefix;
        /// <summary>
        /// DES key text shared by LoadLicenseFile and FetchServer; set once in the constructor.
        /// </summary>
        private string licenseKeyText;
        /// <summary>
        /// Name of the XML group element that FetchServer searches; it is also the key material for
        /// DecryptServer.
        /// </summary>
        private string serverGroupName;
        #endregion
        //生成硬件特征码
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ComputeMachineKey()
        {
            // The hash input joins volume serial, MAC and disk serial in that order, so any change
            // to one of them changes the key.
            string data = HashToKey(GetVolumeSerial(Resources.StringTable.GetString(39562))
            + GetMacAddress()
            + GetDiskSerial());
            // This summary is replaced below when GetAdapterIds finds extra adapters, so only one
            // of the two forms survives.
            HardwareSummary = GetDiskSerial() + Environment.NewLine + GetVolumeSerial(Resources.StringTable.GetString(39568)) + Environment.NewLine + GetMacAddress();
            string result = string.Empty;
            // i takes the values 0, 5, 10, 15 and 20, so characters 0 to 24 of the hash text are
            // copied in five groups, each followed by the separator string; HashToKey must return
            // at least 25 characters or Substring throws.
            for (int i = 0; i < 25; i += 5)
            {
                result += data.Substring(i, 5);
                result += Resources.StringTable.GetString(39574);
            }
            if (GetAdapterIds().Length != 0)
            {
                HardwareSummary = GetDiskSerial()
                    + Environment.NewLine
                    + GetVolumeSerial(Resources.StringTable.GetString(39580))
                    + Environment.NewLine
                    + GetAdapterIds()
                    + Resources.StringTable.GetString(39586)
                    + GetMacAddress();
            }
            // Keeps the first 29 characters of the grouped text; Substring throws if result is
            // shorter.
            string szMac = result.Substring(0, 29);
            return szMac;
        }
        //特征码检测
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsKeyValid()
        {
            // Each matching adapter entry is tested as a source of the key, because the license
            // may have been made with an adapter other than the one GetMacAddress picks.
            ManagementObjectSearcher main = new ManagementObjectSearcher(Resources.StringTable.GetString(39610),
            Resources.StringTable.GetString(39634));
            string strIPAddress = string.Empty;
            string deviceid = string.Empty;

            foreach (ManagementObject share in main.Get())
            {
                strIPAddress = (string)share[Resources.StringTable.GetString(39706)];
                if (strIPAddress != null)
                {
                    if (!strIPAddress.Contains(Resources.StringTable.GetString(39734))
                        && (((string)share[Resources.StringTable.GetString(39756)] != GetMacAddress())))
                    {
                        deviceid = (string)share[Resources.StringTable.GetString(39780)];
                        // Clearing the reference does not stop the enumeration; the method returns
                        // from the inner loop for the first adapter that passes the filter, so no
                        // later adapter is tried.
                        main = null;

                        // The loop ends only through a return: it first tries the adapter's value,
                        // then retries with a fixed string, and returns false once deviceid equals
                        // the other fixed string.
                        while (true)
                        {
                            string data, result;
                            data = HashToKey(GetVolumeSerial(Resources.StringTable.GetString(39804)) + deviceid + GetDiskSerial());
                            result = string.Empty;
                            for (int i = 0; i < 25; i += 5)
                            {
                                result += data.Substring(i, 5);
                                result += Resources.StringTable.GetString(39810);
                            }
                            // ExpectedKey is empty until LoadLicenseFile succeeds, so calling this
                            // first gives no match.
                            if (result.Substring(0, 29) == ExpectedKey)
                            {
                                ValidKey = result.Substring(0, 29);
                                return true;
                            }
                            if (deviceid == Resources.StringTable.GetString(39816))
                            {
                                return false;
                            }
                            deviceid = Resources.StringTable.GetString(39854);
                        }
                    }
                }
            }
            return false;
        }

        //字符串加密
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string HashToKey(string text)
        {
            // Encoding.Default depends on the system code page, so the same text can hash
            // differently on machines with other locales.
            byte[] bytes = Encoding.Default.GetBytes(text);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(bytes);
            // Takes 13 of the 16 MD5 bytes, starting at byte 3; BitConverter.ToString writes two
            // hex digits per byte before the replacement is applied.
            string result = BitConverter.ToString(hash, 3, 13).Replace(Resources.StringTable.GetString(39892), "");
            return result;
        }

        //磁盘序列号
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetVolumeSerial(string lpName)
        {
            // Only the serial number out-parameter is read; it is formatted with a format string
            // from the table.
            int serialNumber = 0;
            int maxComponentLength = 0;
            int fileSystemFlags = 0;
            string buffer = null;
            int ret = ApiWrapper.Window.GetVolumeInformation(lpName + Resources.StringTable.GetString(39898), buffer, 6, ref serialNumber, maxComponentLength, fileSystemFlags, buffer, 6);
            string serial = serialNumber.ToString(Resources.StringTable.GetString(39906));
            return serial;
        }

        //本机MAC获取
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetMacAddress()
        {
            string mac = string.Empty;
            ManagementClass managementClass = new ManagementClass(Resources.StringTable.GetString(39912));
            ManagementObjectCollection moc = managementClass.GetInstances();
            // Checks adapters in enumeration order and stops at the first value that passes the
            // regex. A value that fails the regex is replaced by a fallback string and the loop
            // goes on; an excluded value is kept unless a later adapter overwrites it. With no
            // adapters the result is empty.
            foreach (ManagementObject item in moc)
            {
                if ((bool)item[Resources.StringTable.GetString(39982)])
                {
                    mac = item[Resources.StringTable.GetString(40004)].ToString();
                    if ((mac != Resources.StringTable.GetString(40028)) && (mac != Resources.StringTable.GetString(40066))
                        && mac != Resources.StringTable.GetString(40104))
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(mac,
                            Resources.StringTable.GetString(40142)))
                        {
                            break;
                        }
                        mac = Resources.StringTable.GetString(40238);
                    }
                }
            }
            moc = null;
            managementClass = null;
            return mac;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetAdapterIds()
        {
            ManagementObjectSearcher main = new ManagementObjectSearcher(Resources.StringTable.GetString(40276),
            Resources.StringTable.GetString(40300));
            string strIPAddress = string.Empty;
            string mac = string.Empty;
            // Each passing adapter adds one value plus a newline, so the text is empty only when
            // none pass; ComputeMachineKey relies on that empty case.
            foreach (ManagementObject share in main.Get())
            {
                strIPAddress = (string)share[Resources.StringTable.GetString(40372)];
                if (strIPAddress != null)
                {
                    if (!strIPAddress.Contains(Resources.StringTable.GetString(40400))
                        && (((string)share[Resources.StringTable.GetString(40422)] != GetMacAddress())))
                    {
                        mac = mac + (string)share[Resources.StringTable.GetString(40446)] + Environment.NewLine;
                    }
                }
            }
            main = null;
            return mac;
        }


        //硬盘序列号
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetDiskSerial()
        {
            string deviceId = string.Empty;

            ManagementObjectSearcher searcher = new ManagementObjectSearcher(Resources.StringTable.GetString(40470));
            // Only the last object returned by the query counts; with no results the serial is
            // empty.
            foreach (ManagementObject share in searcher.Get())
            {
                deviceId = share[Resources.StringTable.GetString(40522)].ToString();
            }
            return deviceId;
        }

        //读取授权文件
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string LoadLicenseFile()
        {
            try
            {
                //获得源目录
                string path = Application.StartupPath;
                //取得文件后缀名
                string _endwith = Resources.StringTable.GetString(40540);
                string key = string.Empty;
                // Every matching file is read, but key is overwritten on each pass, so only the
                // last file in the GetFiles order decides the result.
                string[] filenames = Directory.GetFiles(path, _endwith);
                foreach (string _filename in filenames)
                {
                    key = File.ReadAllText(_filename, Encoding.Default);
                    if (key.Length != 0)
                    {
                        DesCipher h = new DesCipher();
                        // The key comes from licenseKeyText after NormalizeKey, and the content is
                        // decrypted three times with that same key.
                        h.SetKeyText(h.NormalizeKey(licenseKeyText));

                        key = h.Decrypt(key);
                        key = h.Decrypt(key);
                        key = h.Decrypt(key);
                    }
                }
                // FileSuffix is the text after the last marker found.
                FileSuffix = key.Substring(key.LastIndexOf(Resources.StringTable.GetString(40562)) + 1, key.Length - key.LastIndexOf(Resources.StringTable.GetString(40568)) - 1);
                // The length expression reduces to lastIndex - firstIndex - 1. For a first index
                // of 4 and a last of 12 in a 20-character text, the start is 5 and the length is
                // 20 - 4 - 8 - 1 = 7, which gives characters 5 to 11.
                ExpectedKey = key.Substring(key.IndexOf(Resources.StringTable.GetString(40574)) + 1, key.Length - key.IndexOf(Resources.StringTable.GetString(40580)) - (key.Length - key.LastIndexOf(Resources.StringTable.GetString(40586))) - 1);
                FilePrefix = key.Substring(0, key.IndexOf(Resources.StringTable.GetString(40592)));
                return key;
            }
            catch
            {
                return string.Empty;
            }
        }

        //获得可用的节点
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ResolveEndpoint(string key)
        {
            string server = string.Empty;
            // The global server setting only picks which line is tried first; both lines are tried
            // before the fallback is used.
            if (语音平台自动字幕.FrmMain.Server == Resources.StringTable.GetString(40598))
            {
                server = FetchServer(key, 2);
                // A result counts as usable only when it is non-empty and differs from a fixed
                // failure string.
                if (server != string.Empty && (server != Resources.StringTable.GetString(40610)))
                {
                    return server;
                }
                server = FetchServer(key, 1);
                if (server != string.Empty && (server != Resources.StringTable.GetString(40622)))
                {
                    return server;
                }
            }
            else
            {
                server = FetchServer(key, 1);
                if (server != string.Empty && (server != Resources.StringTable.GetString(40634)))
                {
                    return server;
                }
                server = FetchServer(key, 2);
                if (server != string.Empty && (server != Resources.StringTable.GetString(40646)))
                {
                    return server;
                }
            }
            // Returned when neither line gives a usable address.
            server = Resources.StringTable.GetString(40658);
            return server;

        }

        //测试节点响应时间
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int MeasureResponseTime(int line)
        {
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            // The measured time covers the whole FetchServer call with a fixed key: both
            // downloads, decryption and XML parsing.
            string response = FetchServer(Resources.StringTable.GetString(40670),
                line);
            stopwatch.Stop();
            if ((response != string.Empty) && (response != Resources.StringTable.GetString(40732)))
            {
                return (int)(stopwatch.ElapsedMilliseconds);
            }
            // Returned whenever the response is empty or equals the failure string, so callers
            // comparing times rank such lines after ones that answered.
            return 33333;
        }

        //获得远程Server
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FetchServer(string key, int line)
        {
            try
            {
                string url = "";

                switch (line)
                {
                    case 1:
                        url = Resources.StringTable.GetString(40744);
                        break;
                    case 2:
                        url = Resources.StringTable.GetString(40848);
                        break;
                    default:
                        url = Resources.StringTable.GetString(40956);
                        break;
                }

                WebClient net = new WebClient();
                // The URL is requested twice, once as a stream and once through DownloadData, and
                // both results go to DecryptFromStream.
                Stream nStream = net.OpenRead(url);
                DesCipher cipher = new DesCipher();
                cipher.NormalizeKey(licenseKeyText);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                string content = cipher.DecryptFromStream(net.DownloadData(url), nStream);
                nStream.Close();
                nStream.Dispose();
                net.CancelAsync();
                net.Dispose();

                // The text passes through Encoding.Default, then a conversion between two named
                // encodings, then back through Encoding.Default; the first character is dropped
                // before parsing.
                byte[] bytes = Encoding.Default.GetBytes(content);
                bytes = Encoding.Convert(Encoding.GetEncoding(Resources.StringTable.GetString(41060)),
                    Encoding.GetEncoding(Resources.StringTable.GetString(41076)), bytes);
                content = Encoding.Default.GetString(bytes);
                content = content.Substring(1, content.Length - 1);
                doc.LoadXml(content);

                if (doc == null)
                {
                    return string.Empty;
                }

                XmlNode root = doc.SelectSingleNode(Resources.StringTable.GetString(41090));
                // A missing root or group element gives a null node here, and the
                // NullReferenceException that follows lands in the catch below.
                XmlNode group = root.SelectSingleNode(serverGroupName);
                XmlNodeList nodes = group.ChildNodes;
                string server = string.Empty;
                // Each child whose first attribute equals key overwrites server, so the last
                // matching entry wins.
                foreach (XmlNode xNode in nodes)
                {
                    if (xNode.Attributes[Resources.StringTable.GetString(41118)].Value.Equals(key))
                    {
                        server = xNode.Attributes[Resources.StringTable.GetString(41130)].Value;
                    }
                }
                if (server == string.Empty)
                {
                    // Returned when no entry matches the key.
                    return Resources.StringTable.GetString(41144);
                }
                return DecryptServer(serverGroupName, server);
            }
            catch
            {
                // Any network, decryption or XML failure returns this fixed string.
                return Resources.StringTable.GetString(41156);
            }
        }

        //校验解密
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string DecryptServer(string groupName, string encryptedServer)
        {
            DesCipher cipher = new DesCipher();
            // The server entries are encrypted with a key derived from the group name, not from
            // licenseKeyText.
            cipher.SetKeyText(cipher.NormalizeKey(groupName));
            return cipher.Decrypt(encryptedServer);

        }


        //初始化
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MachineIdentity()
        {
            // All public fields start empty, so a caller can tell which ones a later step has
            // filled.
            HardwareSummary = string.Empty;    //机器特征码
            ValidKey = string.Empty;     //正确特征码
            ExpectedKey = string.Empty;     //Key
            FileSuffix = string.Empty;     //试用期限
            FilePrefix = string.Empty;     //License

            licenseKeyText = Resources.StringTable.GetString(41168);
            serverGroupName = Resources.StringTable.GetString(41196);
        }
    }
}
