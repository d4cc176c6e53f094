/*
 * Animates played cards flying from a player's info panel to their slots on the table, then
 * reports the play. Play starts a coroutine on the supplied MonoBehaviour. The coroutine clones
 * and possibly reorders the ids, spawns one hand-card prefab per card and tweens each with
 * DOTween. After a fixed wait the flying copies are destroyed. The callback then receives the
 * player id and the ids as passed in, not the reordered ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Art_AnimPlayCard
{
    //动画播放完成
    public delegate void EventOnAnimFinish(int playerId, int[] cardNo);
    public EventOnAnimFinish eventOnAnimFinish;

    private MonoBehaviour monoBehaviour;

    //牌桌面板
    private Art_PanelTable panelTable;

    //打出方玩家信息面板
    private Art_PanelPlayerInfo panelPlayer;

    //动画过程中飞向牌桌的牌飞行对象数组
    private List<GameObject> flyCardObjects = new List<GameObject>();

    private int[] cardIDs;

    public Art_AnimPlayCard(MonoBehaviour monoBehaviour, int[] cardIDs, Art_PanelTable panelTable, Art_PanelPlayerInfo panelPlayer, EventOnAnimFinish eventOnAnimFinish)
    {
        this.monoBehaviour = monoBehaviour;
        this.panelTable = panelTable;
        this.panelPlayer = panelPlayer;
        this.eventOnAnimFinish = eventOnAnimFinish;
        this.cardIDs = cardIDs;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(CardFlyStart());
    }

    private IEnumerator CardFlyStart()
    {
        //顺序牌序列
        int[] orderCardIDs = null;
        if (cardIDs != null)
        {
            orderCardIDs = (int[])cardIDs.Clone();
        }

        // With exactly two cards the pair is swapped when the player panel is on the left and the
        // first card's bidType is 5, or when it is not on the left and bidType is not 5; any other
        // count keeps the given order.
        if (orderCardIDs != null && orderCardIDs.Length == 2)
        {
            Art_Card_Data c1 = Art_CardHelper.Instance().GetCardDataByID(cardIDs[0]);
            if (panelPlayer.IsLocateLeft() && c1.bidType == 5)
            {
                orderCardIDs[0] = cardIDs[1];
                orderCardIDs[1] = cardIDs[0];
            }
            else if (!panelPlayer.IsLocateLeft() && c1.bidType != 5)
            {
                orderCardIDs[0] = cardIDs[1];
                orderCardIDs[1] = cardIDs[0];
            }
        }

        flyCardObjects.Clear();

        //牌飞向的起始坐标：“打出方玩家信息面板”下的局部坐标Info的位置
        Vector3 startPosition = panelPlayer.gameObject.transform.Find("Info").transform.position;

        // Table images are adjusted for the final order before each card's slot index is looked up
        // in the loop.
        panelTable.AdjustCardImagePos(orderCardIDs);

        for (int i = 0; i < orderCardIDs.Length; i++)
        {
            int tableCardPosIndex = panelTable.GetCardPosIndexByCardID(orderCardIDs[i], orderCardIDs.Length);
            Image cardImage = panelTable.GetCardImage(tableCardPosIndex);
            float oldWidth = cardImage.rectTransform.rect.width;
            float oldHeigth = cardImage.rectTransform.rect.height;

            //实例化飞行的卡牌
            GameObject flyCard = GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_HandCard);
            flyCard.transform.SetParent(GameObject.Find("Canvas").transform);
            flyCard.transform.position = startPosition;

            //更改卡牌牌面
            flyCard.transform.Find("Card").GetComponent<Image>().sprite = Art_SpriteManager.Instance().GetCardSprite(orderCardIDs[i]);
            //调整卡牌尺寸以适应“牌桌对应坐标的牌默认尺寸”
            Image image = flyCard.transform.Find("Card").GetComponent<Image>();
            float oldWidth2 = image.rectTransform.rect.width;
            float oldHeigth2 = image.rectTransform.rect.height;
            // Sizes the face to the table image's size times 0.4; combined with the 2.5 scale
            // tween on the root below (0.4 × 2.5 = 1), the face ends matching the table image's
            // width and height.
            image.transform.localScale = new Vector3(oldWidth / oldWidth2 * 0.4f, oldHeigth / oldHeigth2 * 0.4f, 1);

            //跳跃飞卡牌，并缩放尺寸
            flyCard.transform.DOJump(cardImage.transform.position, 80f, 1, 1f).SetEase(Ease.OutCubic);
            flyCard.transform.DOScale(2.5f, 1f);

            flyCardObjects.Add(flyCard);
            // Staggers launches by 0.1 s; with three cards they start at 0, 0.1 and 0.2 s, so the
            // last lands at 1.2 s, and the 1.2 s wait below ends at 1.5 s, after every jump.
            yield return new WaitForSeconds(0.1f);
        }

        //等待最后一个动画完成
        yield return new WaitForSeconds(1.2f);

        OnAnimFinish();
    }

    private void OnAnimFinish()
    {
        foreach (GameObject card in flyCardObjects)
        {
            GameObject.Destroy(card);
        }
        flyCardObjects.Clear();

        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(panelPlayer.GetPlayerID(), cardIDs);
        }
    }
}
