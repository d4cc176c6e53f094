// Stand-in for the MobLink plugin (invite links): no link service is reachable, so getMobId answers
// the code's handler with no id and an error in a later frame.
using System.Collections;
using UnityEngine;

namespace com.moblink.unity3d
{
    public class MobLinkScene
    {
        public string path;
        public Hashtable customParams;
        public MobLinkScene(string path, Hashtable customParams) { this.path = path; this.customParams = customParams; }
    }

    public static class MobLink
    {
        public delegate void GetMobIdHandler(string mobid, string errorInfo);

        public static void getMobId(MobLinkScene scene, GetMobIdHandler handler)
        {
            EngineLoop.NextFrame(() => { if (handler != null) handler(null, "link service unavailable"); });
        }
    }
}
