/*
 * Owns the seat items as children and fills them from the server's room member list, so child i
 * shows member i. Init activates one child per member and sets its playerId, name, first skin
 * image and VIP mark, then highlights the local user's seat. InitRoles applies role sprites in the
 * same child order. It also supplies RoleSprites and RolePickerPrefab to the seat items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Avalon
{
    public class Avalon_PlayerRootControl : MonoBehaviour
    {
        public List<Sprite> RoleSprites = null;
        public GameObject RolePickerPrefab = null;
        // Start is called before the first frame update
        void Start()
        {

        }

        /// <summary>
        /// 根据服务器多写的数据初始化
        /// </summary>
        public void Init()
        {
            List<RoomMemberData> memberDataList = NetManager.Instance().userData.roomMemberDataList;
            for (int i = 0; i < memberDataList.Count; i++)
            {
                // There must be at least as many children as members; children beyond the member
                // count keep their current state.
                Transform item = transform.GetChild(i);
                item.gameObject.SetActive(true);
                item.GetComponent<Avalon_PlayerItemControl>().playerId = memberDataList[i].userid;
                Text txtName = item.Find("TextName").GetComponent<Text>();
                txtName.text = memberDataList[i].nickName;
                Transform btn = item.Find("ButtonSkin");
                // Only the first skin URL is used, so each member's skinUrlList must be non-empty.
                btn.GetComponent<AsyncImageDownload>().SetAsyncImage(memberDataList[i].skinUrlList[0], btn.GetComponent<Image>());
                item.Find("ImageVIP").gameObject.SetActive(memberDataList[i].isvip);
                if (memberDataList[i].userid == NetManager.Instance().userData.userid)
                {
                    //标记为自己
                    item.Find("ImageSelf").gameObject.SetActive(true);
                    item.Find("ImageNumBg").gameObject.SetActive(false);
                    item.Find("ImageSelfBg").gameObject.SetActive(true);
                    // The local user's name is drawn in a green-cyan colour (0, 1, 0.82).
                    txtName.color = new Color(0, 1, 0.82f, 1);
                }
            }
        }

        public void InitRoles(List<int> roles)
        {
            for (int i = 0; i < roles.Count; i++)
            {
                // Role codes are one-based, so role 3 uses RoleSprites[2]. Entry i of roles goes
                // to child i.
                int n = roles[i] - 1;
                transform.GetChild(i).GetComponent<Avalon_PlayerItemControl>().ChangeRole(RoleSprites[n]);
            }
        }
    }
}
