// Stand-in for the SuperScrollView package's demo item scripts the code uses: the pull-to-refresh tip
// (ListItem0) and the load-more footer (ListItem11). Their parts are children of the item, made on
// first use when the prefab did not hold them.
using UnityEngine;
using UnityEngine.UI;

namespace SuperScrollView
{
    public class ListItem0 : MonoBehaviour
    {
        public GameObject mRoot;
        public Text mText;
        public GameObject mArrow;
        public GameObject mWaitingIcon;

        void Awake()
        {
            if (mRoot == null) mRoot = transform.Find("Root").gameObject;
            if (mText == null) mText = mRoot.transform.Find("Text").GetComponent<Text>();
            if (mArrow == null) mArrow = mRoot.transform.Find("Arrow").gameObject;
            if (mWaitingIcon == null) mWaitingIcon = mRoot.transform.Find("WaitingIcon").gameObject;
        }
    }

    public class ListItem11 : MonoBehaviour
    {
        public Text mText;
        public GameObject mWaitingIcon;
        public Button mRootButton;

        void Awake()
        {
            if (mRootButton == null) mRootButton = GetComponent<Button>();
            if (mText == null) mText = transform.Find("Text").GetComponent<Text>();
            if (mWaitingIcon == null) mWaitingIcon = transform.Find("WaitingIcon").gameObject;
        }
    }
}
