// Stands in for AppLimit.NetSparkle: an update check against an RSS appcast.
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace AppLimit.NetSparkle
{
    /// <summary>
    /// One appcast item: its title, the enclosure's sparkle:version and url.
    /// </summary>
    public class NetSparkleAppCastItem
    {
        public string Title { get; set; }
        public string Version { get; set; }
        public string DownloadLink { get; set; }
    }

    /// <summary>
    /// The installed version, read from the assembly file.
    /// </summary>
    public class NetSparkleConfiguration
    {
        public NetSparkleConfiguration(string assemblyPath)
        {
            InstalledVersion = AssemblyName.GetAssemblyName(assemblyPath).Version.ToString();
        }

        public string InstalledVersion { get; }
    }

    /// <summary>
    /// Checks the appcast for a version newer than the assembly's. A relative appcast URL is
    /// taken from the assembly's folder.
    /// </summary>
    public class Sparkle : IDisposable
    {
        const string SparkleNamespace = "http://www.andymatuschak.org/xml-namespaces/sparkle";
        static readonly TimeSpan CheckInterval = TimeSpan.FromDays(1);
        readonly Uri _AppcastUri;
        readonly string _AssemblyPath;
        readonly ManualResetEvent _Stop = new ManualResetEvent(false);

        public Sparkle(string appcastUrl, string assemblyPath)
        {
            _AssemblyPath = assemblyPath;
            _AppcastUri = new Uri(new Uri(assemblyPath), appcastUrl);
        }

        /// <summary>
        /// Accept HTTPS certificates that fail validation.
        /// </summary>
        public bool TrustEverySSLConnection { get; set; }

        /// <summary>
        /// Checks on a background thread, first at once if doInitialCheck, then daily until
        /// disposed, and tells the user when an update is there. No last-check time is kept, so
        /// every initial check is forced.
        /// </summary>
        public void StartLoop(bool doInitialCheck, bool forceInitialCheck)
        {
            Thread thread = new Thread(() =>
            {
                if (!doInitialCheck && _Stop.WaitOne(CheckInterval))
                    return;
                do
                {
                    NetSparkleAppCastItem item;
                    if (IsUpdateRequired(new NetSparkleConfiguration(_AssemblyPath), out item))
                        MessageBox.Show(String.Format("{0} is available:\n{1}", item.Title, item.DownloadLink), "Update available");
                } while (!_Stop.WaitOne(CheckInterval));
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// True when the appcast's newest item is newer than the installed version. latestVersion
        /// is that item, or null when the appcast can't be read.
        /// </summary>
        public bool IsUpdateRequired(NetSparkleConfiguration config, out NetSparkleAppCastItem latestVersion)
        {
            latestVersion = null;
            try
            {
                WebRequest request = WebRequest.Create(_AppcastUri);
                HttpWebRequest http = request as HttpWebRequest;
                if (TrustEverySSLConnection && http != null)
                    http.ServerCertificateValidationCallback = delegate { return true; };
                XmlDocument doc = new XmlDocument();
                using (WebResponse response = request.GetResponse())
                    doc.Load(response.GetResponseStream());
                latestVersion = doc.GetElementsByTagName("item").Cast<XmlElement>()
                    .Select(item => new { item, enclosure = item["enclosure"] })
                    .Where(x => x.enclosure != null && x.enclosure.HasAttribute("version", SparkleNamespace))
                    .Select(x => new NetSparkleAppCastItem
                    {
                        Title = x.item["title"]?.InnerText,
                        Version = x.enclosure.GetAttribute("version", SparkleNamespace),
                        DownloadLink = x.enclosure.GetAttribute("url")
                    })
                    .OrderByDescending(i => new Version(i.Version))
                    .FirstOrDefault();
                return latestVersion != null && new Version(latestVersion.Version) > new Version(config.InstalledVersion);
            }
            catch (Exception)
            {
                // An unreachable or unreadable appcast counts as no answer.
                latestVersion = null;
                return false;
            }
        }

        /// <summary>
        /// Stops the loop.
        /// </summary>
        public void Dispose()
        {
            _Stop.Set();
        }
    }
}
