/*
 * Decides whether a newer release exists by comparing a timestamp and a number read from a remote
 * XML document against values fixed in the constructor, and separately reads a download URL from
 * another XML document. IsUpdateAvailable first resolves a host name and returns true at once if
 * any of its addresses begins with one of two listed prefixes. Otherwise it downloads the
 * configuration XML twice, once per value, and parses both results before comparing.
 */
using System;
using System.Xml;
using System.Net;
using System.IO;
using System.Runtime.CompilerServices;

namespace UpdateCheck
{
    class UpdateChecker
    {
        /// <summary>
        /// Set only in the constructor and read by IsUpdateAvailable as the URL for both remote
        /// reads.
        /// </summary>
        private string _configUrl;
        private string _localTime;
        private string _localNumber;

        /// <summary>
        /// Returns the url attribute of the first element named DownLoadsite, or the preset address
        /// when no such element appears.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string FetchRemoteAttribute()
        {
            string _downloadSite = "";
            XmlTextReader _xmltextreader;
            _downloadSite = "http://updates.example/update.xml";
            string _url = "http://updates.example/update.xml";
            WebClient wc = new WebClient();
            Stream _stream;
            _stream = wc.OpenRead(_url);
            _xmltextreader = new XmlTextReader(_stream);
            // Setting the resolver to null stops the reader from fetching any external DTD or
            // entity that the downloaded document names.
            _xmltextreader.XmlResolver = null;
            while (_xmltextreader.Read())
            {
                if (_xmltextreader.Name == "DownLoadsite")
                {
                    _downloadSite = _xmltextreader.GetAttribute("url");
                    break;
                }
            }
            _xmltextreader.Close();
            _stream.Close();
            _stream.Dispose();
            return _downloadSite;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsUpdateAvailable()
        {
            try
            {
                IPHostEntry _IPHostEntry = Dns.GetHostEntry("license-host.example");
                for (int i = 0; i < _IPHostEntry.AddressList.Length; i++)
                {
                    // One matching address is enough to return true, and the remote XML is then
                    // never fetched.
                    if (_IPHostEntry.AddressList[i].ToString().StartsWith("127.0.0.1") || _IPHostEntry.AddressList[i].ToString().StartsWith("10.0.1.202"))
                    {
                        return true;
                    }
                }

                string _time = FetchRemoteTime(this._configUrl);
                string _number = FetchRemoteNumber(this._configUrl);
                // Either check alone gives true: with the local number 150558 and a remote number
                // of 150600, 150558 < 150600 holds whatever the times are.
                if (Convert.ToDateTime(this._localTime) < Convert.ToDateTime(_time) || int.Parse(this._localNumber) < int.Parse(_number))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // DNS failures, network errors and unparsable time or number text all end here,
                // showing an error dialog and returning false.
                System.Windows.Forms.MessageBox.Show("认证异常，请联系客服处理！" + ex.Message+"1016", "警告", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FetchRemoteTime(string _url)
        {
            string _time = "";
            XmlTextReader _xmltextreader;
            _time = "http://time-host.example/time.xml";

            WebClient wc = new WebClient();
            Stream _stream;
            _stream = wc.OpenRead(_url);
            _xmltextreader = new XmlTextReader(_stream);
            _xmltextreader.XmlResolver = null;
            while (_xmltextreader.Read())
            {
                if (_xmltextreader.Name == "Time")
                {
                    _time = _xmltextreader.GetAttribute("time");
                    break;
                }
            }
            _xmltextreader.Close();
            _stream.Close();
            _stream.Dispose();
            return _time;
        }

        /// <summary>
        /// Yields an empty string when no Number element is found, which makes int.Parse throw in
        /// the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FetchRemoteNumber(string _url)
        {
            string _number = "";
            XmlTextReader _xmltextreader;
            _number = "";

            WebClient wc = new WebClient();
            Stream _stream;
            _stream = wc.OpenRead(_url);
            _xmltextreader = new XmlTextReader(_stream);
            _xmltextreader.XmlResolver = null;
            while (_xmltextreader.Read())
            {
                if (_xmltextreader.Name == "Number")
                {
                    _number = _xmltextreader.GetAttribute("number");
                    break;
                }
            }
            _xmltextreader.Close();
            _stream.Close();
            _stream.Dispose();
            return _number;
        }

        /// <summary>
        /// The local time and number are the baseline that the remote values must exceed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateChecker()
        {
            this._configUrl = "http://config-host.example/system.xml";
            this._localTime = "2016-07-07 15:39:29";
            this._localNumber = "150558";
        }
    }
}
