// Stand-in for the GCloud Voice plugin (real-time voice rooms). The engine starts and joins/quits
// rooms (completions come out of Poll, as the plugin's do), but nothing is recorded or played:
// no member ever speaks.
using System.Collections.Generic;

namespace gcloud_voice
{
    public enum GCloudVoiceMode { RealTime, Messages, RSTT }
    public enum GCloudVoiceCompleteCode { GV_ON_JOINROOM_SUCC, GV_ON_QUITROOM_SUCC, GV_ON_NET_ERR }

    public abstract class IGCloudVoice
    {
        public delegate void JoinRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        public delegate void QuitRoomCompleteHandler(GCloudVoiceCompleteCode code, string roomName, int memberID);
        public delegate void MemberVoiceHandler(int[] members, int count);

        public abstract event JoinRoomCompleteHandler OnJoinRoomComplete;
        public abstract event QuitRoomCompleteHandler OnQuitRoomComplete;
        public abstract event MemberVoiceHandler OnMemberVoice;

        public abstract void EnableLog(bool enable);
        public abstract int SetAppInfo(string appID, string appKey, string openID);
        public abstract int Init();
        public abstract int SetMode(GCloudVoiceMode mode);
        public abstract int Poll();
        public abstract int Pause();
        public abstract int Resume();
        public abstract int JoinTeamRoom(string roomName, int msTimeout);
        public abstract int QuitRoom(string roomName, int msTimeout);
        public abstract int OpenMic();
        public abstract int CloseMic();
        public abstract int OpenSpeaker();
        public abstract int CloseSpeaker();

        public static class GCloudVoice
        {
            static IGCloudVoice engine;
            public static IGCloudVoice GetEngine() { return engine ?? (engine = new VoiceEngine()); }
        }
    }

    /// <summary>The stand-in engine: keeps its state (app info, mode, room, mic/speaker) and queues completions for Poll.</summary>
    public class VoiceEngine : IGCloudVoice
    {
        public override event JoinRoomCompleteHandler OnJoinRoomComplete;
        public override event QuitRoomCompleteHandler OnQuitRoomComplete;
        public override event MemberVoiceHandler OnMemberVoice;

        public string openID, room;
        public bool inited, micOn, speakerOn, paused;
        public GCloudVoiceMode mode;
        int memberID;
        readonly List<System.Action> pending = new List<System.Action>();

        public override void EnableLog(bool enable) { }
        public override int SetAppInfo(string appID, string appKey, string openID) { this.openID = openID; return 0; }
        public override int Init() { inited = true; return 0; }
        public override int SetMode(GCloudVoiceMode mode) { this.mode = mode; return 0; }
        public override int Pause() { paused = true; return 0; }
        public override int Resume() { paused = false; return 0; }

        public override int Poll()
        {
            System.Action[] run = pending.ToArray();
            pending.Clear();
            foreach (System.Action a in run) a();
            return 0;
        }

        /// <summary>
        /// msTimeout is ignored here. In this stub a join after Init always completes with
        /// GV_ON_JOINROOM_SUCC on the next Poll, so no timeout and no GV_ON_NET_ERR is ever
        /// reported, unlike the plugin, which can fail a join that does not finish within the
        /// timeout.
        /// </summary>
        public override int JoinTeamRoom(string roomName, int msTimeout)
        {
            if (!inited) return 1;
            room = roomName;
            int id = ++memberID;
            pending.Add(() => OnJoinRoomComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_JOINROOM_SUCC, roomName, id));
            return 0;
        }

        public override int QuitRoom(string roomName, int msTimeout)
        {
            if (!inited) return 1;
            room = null;
            micOn = speakerOn = false;
            pending.Add(() => OnQuitRoomComplete?.Invoke(GCloudVoiceCompleteCode.GV_ON_QUITROOM_SUCC, roomName, memberID));
            return 0;
        }

        public override int OpenMic() { micOn = true; return 0; }
        public override int CloseMic() { micOn = false; return 0; }
        public override int OpenSpeaker() { speakerOn = true; return 0; }
        public override int CloseSpeaker() { speakerOn = false; return 0; }
    }
}
