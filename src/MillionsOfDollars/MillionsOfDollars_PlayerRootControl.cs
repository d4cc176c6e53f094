/*
 * Fills one child slot of this object per room member, in list order, from the shared room member
 * list: it shows the slot and sets its player id, name, avatar, VIP and offline markers, and
 * highlights the local user's slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MillionsOfDollars
{
    public class MillionsOfDollars_PlayerRootControl : MonoBehaviour
    {
        internal void Init()
        {
            List<RoomMemberData> roomMemberDataList = NetManager.Instance().userData.roomMemberDataList;
            // Member i goes to child i, so there must be at least as many children as members;
            // children past the member count are left as they are.
            for (int i = 0; i < roomMemberDataList.Count; i++)
            {
                Transform childT = transform.GetChild(i);
                childT.gameObject.SetActive(true);

                childT.GetComponent<MillionsOfDollars_PlayerItemControl>().playerId = roomMemberDataList[i].userid;//用户ID
                childT.Find("TextName").GetComponent<UnityEngine.UI.Text>().text = roomMemberDataList[i].nickName;//玩家昵称

                Transform imgSkinT = childT.Find("ButtonSkin");
                // Only the first skin URL is used, so each member needs at least one entry.
                imgSkinT.GetComponent<AsyncImageDownload>().SetAsyncImage(roomMemberDataList[i].skinUrlList[0], imgSkinT.GetComponent<Image>()); ;//玩家头像

                childT.Find("ImageVIP").gameObject.SetActive(roomMemberDataList[i].isvip);//Vip
                childT.Find("OfflineImage").gameObject.SetActive(roomMemberDataList[i].offLine);//是否断线

                // Other slots keep whatever background state they already had.
                if (roomMemberDataList[i].userid == NetManager.Instance().userData.userid)
                {
                    childT.Find("ImageNumBg").gameObject.SetActive(false);
                    childT.Find("ImageSelfBg").gameObject.SetActive(true);
                }
            }
        }
    }
}
