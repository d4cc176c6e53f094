/*
 * Updates the ready-pile badge, made of a background Image child, a number sprite picked from the
 * procedure's NumberSprites by card count, and a count icon. Each method acts only for the local
 * player or the watched user. The count comes either from that player's readyCardList or from the
 * caller. A count of zero hides all three parts; otherwise the sprite index equals the count, so
 * NumberSprites must cover the largest count shown.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class Dominion_ReadyController : MonoBehaviour
{
    public Transform NumImage;//卡牌数量UI
    public Transform countImage;//准备区卡牌数量
    Dominion_GameProcedure pro;
    private void Awake()
    {
        // Needs an object named Canvas carrying Dominion_GameProcedure, which supplies the number
        // sprites.
        pro = GameObject.Find("Canvas").GetComponent<Dominion_GameProcedure>();
    }
    void Start()
    {

    }
    //接的卡时
    public void BeforeChangeReadyCard(int userid)
    {
        if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
        {
            // Shows the background but hides the number and count while the change is under way.
            gameObject.transform.Find("Image").gameObject.SetActive(true);
            NumImage.gameObject.SetActive(false);
            countImage.gameObject.SetActive(false);
        }
    }
    public void ChangeReadyCardRoot(int userid)
    {
        if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
        {
            PlayerData playerData = Dominion_Data.Instance().GetPlayerDataWithUserid(userid);
            // Unknown users leave the badge unchanged.
            if (playerData == null) { return; }
            if (playerData.readyCardList.Count == 0)
            {
                NumImage.GetComponent<Image>().sprite = pro.NumberSprites[0];
                NumImage.gameObject.SetActive(false);
                countImage.gameObject.SetActive(false);
                gameObject.transform.Find("Image").gameObject.SetActive(false);
                return;
            }
            gameObject.transform.Find("Image").gameObject.SetActive(true);
            NumImage.gameObject.SetActive(true);
            NumImage.GetComponent<Image>().sprite = pro.NumberSprites[playerData.readyCardList.Count];
            countImage.gameObject.SetActive(true);

        }
    }
    // 获得卡牌 ++
    public void GetCardChangeReadyCard(int userid)
    {
        if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
        {
            PlayerData playerData = Dominion_Data.Instance().GetPlayerDataWithUserid(userid);
            // Shows one more than readyCardList holds, so 2 listed cards pick sprite 3; the empty
            // case gives 1, the same as 0 + 1.
            if (playerData.readyCardList.Count == 0)
            {
                NumImage.GetComponent<Image>().sprite = pro.NumberSprites[1];
            }
            else
            {
                NumImage.GetComponent<Image>().sprite = pro.NumberSprites[playerData.readyCardList.Count + 1];
            }
            gameObject.transform.Find("Image").gameObject.SetActive(true);
            NumImage.gameObject.SetActive(true);
            countImage.gameObject.SetActive(true);

        }
    }
    //拿空矿石兑换卡时调用
    public void LibraryChangeReadyCardRoot(int userid, int count)
    {
        if (NetManager.Instance().CheckIsSelf(userid) || userid == Dominion_Data.Instance().watchUserid)
        {
            // Here the count comes from the caller rather than the player's list; 0 hides the
            // badge just as an empty list does.
            if (count == 0)
            {
                NumImage.GetComponent<Image>().sprite = pro.NumberSprites[0];
                NumImage.gameObject.SetActive(false);
                countImage.gameObject.SetActive(false);
                gameObject.transform.Find("Image").gameObject.SetActive(false);
                return;
            }
            gameObject.transform.Find("Image").gameObject.SetActive(true);
            NumImage.gameObject.SetActive(true);
            NumImage.GetComponent<Image>().sprite = pro.NumberSprites[count];
            countImage.gameObject.SetActive(true);

        }
    }
}
