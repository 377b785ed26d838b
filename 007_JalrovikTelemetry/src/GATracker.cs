using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Xml;

namespace Jalrovik.Telemetry
{
    /// <summary>
    /// Google Analytics tracker: posts event hits (measurement protocol) to the collection address
    /// set in the appSettings of the telemetry settings file (Telemetry.xml).
    /// Sends nothing while the user has not opted in (JobSendTelemetry) or no address is set.
    /// </summary>
    public class GATracker
    {
        public GATracker(string settingsFile)
        {
            if (File.Exists(settingsFile))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(settingsFile);
                _CollectUrl = GetSetting(doc, GACollectUrlKey);
                _TrackingId = GetSetting(doc, GATrackingIdKey);
                _ClientId = GetSetting(doc, GAClientIdKey);
            }
            if (string.IsNullOrEmpty(_ClientId))
            {
                _ClientId = Guid.NewGuid().ToString();     // anonymous client for this run
            }
        }

        /// <summary>
        /// The user's opt-in (JobSendTelemetry On)
        /// </summary>
        public bool SendTelemetry { get; set; }

        /// <summary>
        /// Sends an event hit; the task ends when the hit is posted (or nothing is sent).
        /// </summary>
        public Task SendEvent(string category, string action, string label)
        {
            IGAHit hit = new GAHitEvent(category, action, label, null);
            if (!SendTelemetry || string.IsNullOrEmpty(_CollectUrl) || hit.PayloadMain == null)
            {
                return Task.CompletedTask;
            }

            return Post(hit);
        }

        private async Task Post(IGAHit hit)
        {
            string payload = string.Format("v={0}&tid={1}&cid={2}&{3}{4}&qt={5}", GAVersion, HttpUtility.UrlEncode(_TrackingId),
                                           HttpUtility.UrlEncode(_ClientId), hit.PayloadType, hit.PayloadMain, hit.QueueTime);
            try
            {
                HttpResponseMessage response = await _Client.PostAsync(_CollectUrl, new StringContent(payload));
                response.Dispose();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        private static string GetSetting(XmlDocument doc, string key)
        {
            foreach (XmlNode n in doc.SelectNodes("//appSettings//add"))
            {
                if (n.Attributes["key"].Value == key)
                {
                    return n.Attributes["value"].Value;
                }
            }
            return null;
        }

        #region Private member
        private static readonly HttpClient _Client = new HttpClient();
        private string _CollectUrl;
        private string _TrackingId;
        private string _ClientId;

        private const string GAVersion = "1";
        private const string GACollectUrlKey = "CollectUrl";
        private const string GATrackingIdKey = "TrackingId";
        private const string GAClientIdKey = "ClientId";
        #endregion
    }
}
