/*
 * Checks the telemetry tracker against a local HTTP listener. A temporary settings file points the
 * tracker's collect URL at the listener. Each test starts waiting for a request and only then
 * sends an event, so the POST body can be inspected. Other tests show that nothing arrives without
 * opting in, and pin down how GAEncode clips.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Jalrovik.Telemetry;
using Xunit;

namespace Jalrovik.Tests
{
    public class TelemetryTests
    {
        static HttpListener Listen(out string settingsFile)
        {
            // Binding to port 0 lets the operating system pick a free port, and the TCP listener
            // is stopped at once so HttpListener can claim that port for its prefix.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/collect/");
            listener.Start();
            settingsFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // CollectUrl uses the same prefix the listener serves, so the tracker's hit lands on
            // this listener.
            File.WriteAllText(settingsFile, "<configuration><appSettings><add key=\"CollectUrl\" value=\"http://127.0.0.1:" + port
                + "/collect/\" /><add key=\"TrackingId\" value=\"UA-1\" /><add key=\"ClientId\" value=\"c1\" /></appSettings></configuration>");
            return listener;
        }

        [Fact]
        public async Task SendEventPostsEncodedEventHit()
        {
            string file;
            using (HttpListener listener = Listen(out file))
            {
                // The wait is started before the event is sent, so it is already pending when the
                // hit arrives.
                Task<HttpListenerContext> request = listener.GetContextAsync();
                Task sent = new GATracker(file) { SendTelemetry = true }.SendEvent("UI", "Quick Print", "Toggle A&B");
                HttpListenerContext context = await request.WaitAsync(TimeSpan.FromSeconds(10));
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // Closing the response answers the POST, which lets the send task finish before it
                // is awaited.
                context.Response.Close();
                await sent;
                Assert.Equal("POST", context.Request.HttpMethod);
                // Only the text up to qt= is compared, and the rest of the body is left unchecked.
                // The expected text shows a space encoded as + and & as %26.
                Assert.StartsWith("v=1&tid=UA-1&cid=c1&t=event&ec=UI&ea=Quick+Print&el=Toggle+A%26B&qt=", body);
            }
        }

        [Fact]
        public void SendEventSendsNothingWhenOptedOut()
        {
            string file;
            using (HttpListener listener = Listen(out file))
            {
                Task<HttpListenerContext> request = listener.GetContextAsync();
                new GATracker(file).SendEvent("UI", "Profile", "OK");
                // SendTelemetry is left unset, and the test treats no request within one second as
                // nothing sent.
                Assert.False(request.Wait(1000));
            }
        }

        [Fact]
        public void GAEncodeEncodesThenClipsBeforePartialEscape()
        {
            // In the second case "ab&cd" encodes to "ab%26cd". Clipped to 4 it would end in the
            // partial escape "%2", which is dropped to leave "ab". In the third case, the escaped
            // & falls wholly past the limit of 5.
            Assert.Equal("a+b", "a b".GAEncode(10));
            Assert.Equal("ab", "ab&cd".GAEncode(4));
            Assert.Equal("aaaaa", "aaaaaa&".GAEncode(5));
        }
    }
}
