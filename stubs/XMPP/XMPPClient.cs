// Stand-in for the XMPP client library's connection: connect/disconnect change connectType and call
// the code's callbacks in a later frame; there is no socket, the peer is XMPP.GameServer.
using System.Collections.Generic;
using UnityEngine;

namespace XMPP
{
    public class XMPPClient
    {
        public class Config
        {
            public string host;
            public int port;
            public string username;
            public string password;
            public string resource;
        }

        public enum ConnectType { DISCONNECT, CONNECTING, CONNECTED, REDISCONNECT }
        /// <summary>Why a connection ended: the code's own disConnect, a failed connect, the server dropping it, a kick, the app pausing.</summary>
        public enum DisConnType { USER_DISCONNECT, CONNECT_FAILED, CONNECTION_LOST, BE_KICKED, APP_PAUSE }
        public enum MessageType { normal, chat }

        public delegate void XMPPClientConnectCallback(XMPPClient client);
        public delegate void XMPPClientDisConnectCallback(XMPPClient client, DisConnType type);
        public delegate void XMPPClientReConnectingCallback(XMPPClient client);
        public delegate void XMPPClientReceivedMessageCallback(XMPPClient client, string message, string username, MessageType type);

        public Config config;
        public bool debug;
        public ConnectType connectType = ConnectType.DISCONNECT;

        public XMPPClientConnectCallback connectCallback;
        public XMPPClientDisConnectCallback disConnectCallback;
        public XMPPClientReConnectingCallback reConnectingCallback;
        public XMPPClientReceivedMessageCallback receivedMessageCallback;

        int session;   // bumped on every connect/disconnect so a stale queued step does nothing

        public XMPPClient(Config config) { this.config = config; }

        public void connect()
        {
            if (connectType == ConnectType.CONNECTED || connectType == ConnectType.CONNECTING) return;
            connectType = ConnectType.CONNECTING;
            int s = ++session;
            EngineLoop.NextFrame(() =>
            {
                if (s != session) return;
                if (GameServer.Reachable)
                {
                    connectType = ConnectType.CONNECTED;
                    GameServer.Clients.Add(this);
                    connectCallback?.Invoke(this);
                }
                else
                {
                    connectType = ConnectType.DISCONNECT;
                    disConnectCallback?.Invoke(this, DisConnType.CONNECT_FAILED);
                }
            });
        }

        public void disConnect() { Drop(DisConnType.USER_DISCONNECT); }

        /// <summary>Ends the connection now; rooms on it stop being joined; disConnectCallback runs next frame.</summary>
        internal void Drop(DisConnType type)
        {
            if (connectType == ConnectType.DISCONNECT) return;
            connectType = ConnectType.DISCONNECT;
            session++;
            GameServer.Clients.Remove(this);
            foreach (XMPPRoom r in GameServer.Rooms.ToArray()) if (r.client == this) r.Detach();
            EngineLoop.NextFrame(() => disConnectCallback?.Invoke(this, type));
        }

        internal void Receive(string message, string username)
        {
            if (connectType == ConnectType.CONNECTED) receivedMessageCallback?.Invoke(this, message, username, MessageType.chat);
        }
    }
}
