// Stand-in for the MobTech SDK's base component (found beside ShareSDK in the scene): it keeps the
// player's privacy-policy answer and does nothing else.
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class MobSDK : MonoBehaviour
    {
        public bool policyGranted;
        public void submitPolicyGrantResult(bool granted) { policyGranted = granted; }
    }
}
