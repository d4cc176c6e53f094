// Stand-in for the game server behind the XMPP client library. It keeps what the client sends and
// passes on what the host or a test hands it; it has no game rules.
using System.Collections.Generic;
using UnityEngine;

namespace XMPP
{
    public static class GameServer
    {
        /// <summary>Messages the client sent in its rooms (XMPPRoom.sendMessage), oldest first. Read and clear freely.</summary>
        public static readonly List<string> Sent = new List<string>();
        /// <summary>Connections that are connected now.</summary>
        public static readonly List<XMPPClient> Clients = new List<XMPPClient>();
        /// <summary>Rooms that are joined now.</summary>
        public static readonly List<XMPPRoom> Rooms = new List<XMPPRoom>();
        /// <summary>When false, connect() fails (disConnectCallback with CONNECT_FAILED).</summary>
        public static bool Reachable = true;
        /// <summary>When true, joins fail (joinFailCallback).</summary>
        public static bool RefuseJoins;

        /// <summary>Returns what was sent since the last call and clears it.</summary>
        public static List<string> TakeSent()
        {
            List<string> list = new List<string>(Sent);
            Sent.Clear();
            return list;
        }

        /// <summary>
        /// A room message from the server (the game channel, e.g. {"code":..,"body":"..","fromserver":true}):
        /// next frame, each joined room's receivedMessageCallback gets the text as it is.
        /// </summary>
        public static void Deliver(string message)
        {
            EngineLoop.NextFrame(() =>
            {
                if (Rooms.Count == 0) Debug.LogWarning("GameServer: no room joined, message dropped: " + message);
                foreach (XMPPRoom r in Rooms.ToArray()) r.Receive("server", message);
            });
        }

        /// <summary>
        /// A direct message to the connection (the broadcast/loudspeaker and matching channel, e.g.
        /// {"code":1,"data":"{...}"}): next frame, each connected client's receivedMessageCallback gets it.
        /// </summary>
        public static void Broadcast(string message)
        {
            EngineLoop.NextFrame(() =>
            {
                if (Clients.Count == 0) Debug.LogWarning("GameServer: no client connected, message dropped: " + message);
                foreach (XMPPClient c in Clients.ToArray()) c.Receive(message, "server");
            });
        }

        /// <summary>Kicks the client out of every joined room now; beKickCallback runs next frame.</summary>
        public static void Kick(string reason)
        {
            foreach (XMPPRoom r in Rooms.ToArray()) r.Kicked(reason);
        }

        /// <summary>Ends every connection now (rooms on it stop being joined); disConnectCallback runs next frame.</summary>
        public static void Drop(XMPPClient.DisConnType type)
        {
            foreach (XMPPClient c in Clients.ToArray()) c.Drop(type);
        }

        /// <summary>Forgets all state (between tests); open connections and rooms end without callbacks.</summary>
        public static void Reset()
        {
            Sent.Clear();
            foreach (XMPPClient c in Clients.ToArray()) c.connectType = XMPPClient.ConnectType.DISCONNECT;
            foreach (XMPPRoom r in Rooms.ToArray()) r.Detach();
            Clients.Clear();
            Rooms.Clear();
            Reachable = true;
            RefuseJoins = false;
        }
    }
}
