// Stand-in for the XMPP client library's multi-user chat room: join/leave answer through the code's
// callbacks in a later frame; sendMessage hands the text to XMPP.GameServer.
using UnityEngine;
using XMPP.protocol.client;
using XMPP.protocol.x.muc;

namespace XMPP
{
    public class XMPPRoom
    {
        public class Config
        {
            public string roomName;
            public string service;
            public string nickname;
            public string password;
            public Config(string roomName, string service) { this.roomName = roomName; this.service = service; }
        }

        public delegate void RoomJoinHandle(XMPPRoom room);
        public delegate void RoomJoinCallback(XMPPRoom room, Affiliation affiliation, Role role);
        public delegate void RoomJoinFailCallback(XMPPRoom room, ErrorType type, ErrorCode code);
        public delegate void RoomWillJoinCallback(XMPPRoom room, RoomJoinHandle handle);
        public delegate void RoomBeKickCallback(XMPPRoom room, string reason);
        public delegate void RoomReceivedMessageCallback(XMPPRoom room, string nickname, string message);
        public delegate void RoomLeaveCallback(XMPPRoom room);

        public Config config;
        public RoomJoinCallback joinCallback;
        public RoomJoinFailCallback joinFailCallback;
        public RoomWillJoinCallback roomWillJoinCallback;
        public RoomBeKickCallback beKickCallback;
        public RoomReceivedMessageCallback receivedMessageCallback;
        public RoomLeaveCallback leaveCallback;

        internal XMPPClient client;
        bool joinedBefore;
        int session;

        public XMPPRoom(Config config) { this.config = config; }

        /// <summary>Room address, "roomName@service".</summary>
        public string jid { get { return config.roomName + "@" + config.service; } }
        public bool joined { get { return GameServer.Rooms.Contains(this); } }

        /// <summary>
        /// Joins through the client in the next frame. A room object joined before (a rejoin) with a
        /// roomWillJoinCallback first hands the code a handle and joins when the handle is called.
        /// </summary>
        public void join(XMPPClient client)
        {
            Detach();
            this.client = client;
            int s = ++session;
            EngineLoop.NextFrame(() =>
            {
                if (s != session) return;
                if (joinedBefore && roomWillJoinCallback != null) roomWillJoinCallback(this, r => { if (s == session) EngineLoop.NextFrame(() => Enter(s)); });
                else Enter(s);
            });
        }

        void Enter(int s)
        {
            if (s != session) return;
            if (client == null || client.connectType != XMPPClient.ConnectType.CONNECTED)
            {
                joinFailCallback?.Invoke(this, ErrorType.cancel, ErrorCode.ServiceUnavailable);
                return;
            }
            if (GameServer.RefuseJoins)
            {
                joinFailCallback?.Invoke(this, ErrorType.auth, ErrorCode.Forbidden);
                return;
            }
            joinedBefore = true;
            GameServer.Rooms.Add(this);
            joinCallback?.Invoke(this, Affiliation.none, Role.participant);
        }

        public void leave()
        {
            bool was = joined;
            Detach();
            if (was) EngineLoop.NextFrame(() => leaveCallback?.Invoke(this));
        }

        /// <summary>Sends a groupchat message; it reaches GameServer.Sent only while the room is joined.</summary>
        public void sendMessage(string message)
        {
            if (joined) GameServer.Sent.Add(message);
            else Debug.LogWarning("XMPPRoom.sendMessage: room not joined, message dropped: " + message);
        }

        internal void Detach() { session++; GameServer.Rooms.Remove(this); }

        internal void Receive(string nickname, string message)
        {
            if (joined) receivedMessageCallback?.Invoke(this, nickname, message);
        }

        internal void Kicked(string reason)
        {
            Detach();
            EngineLoop.NextFrame(() => beKickCallback?.Invoke(this, reason));
        }
    }
}
