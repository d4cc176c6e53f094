// The start's link to the servers' stand-ins: the game server (stubs/XMPP) and the web server
// (stubs/WebServer), which encrypts its answers' data with the project's own DESEncrypt.
using System.Collections.Generic;
using System.Linq;
using WebServerStandIn;
using XMPP;

namespace Host
{
    public static class Servers
    {
        /// <summary>Clears both servers and points the web server's encryption at the project's.</summary>
        public static void Reset()
        {
            GameServer.Reset();
            WebServer.Reset();
            WebServer.EncryptFor(WebManager.BaseURL, DESEncrypt.Encrypt);
            // The services WebManager names, each after its base URL: its LoginService is not the social one's user/LoginService.
            WebServer.Serve(typeof(WebManager).GetFields().Where(f => f.IsLiteral && f.FieldType == typeof(string)).Select(f => (string)f.GetRawConstantValue()));
        }

        public static void DeliverGameMessage(string json) { GameServer.Deliver(json); }
        public static void SetWebResponse(string service, string json) { WebServer.SetResponse(service, json); }

        /// <summary>What the client sent to either server since the last call.</summary>
        public static IEnumerable<string> TakeSent()
        {
            return GameServer.TakeSent().Select(s => "game: " + s)
                .Concat(WebServer.TakeRequests().Select(r => "web: " + r));
        }
    }
}
