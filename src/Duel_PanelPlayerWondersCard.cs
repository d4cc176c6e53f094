/*
 * Manages four wonder-card slots for one player, each bound to a "Content/PosN/WonderCardN" child
 * and an entry in wonderCradBeans. InitPanel clears and hides every slot; AddCard fills the first
 * free slot, ignoring a card number already held; BuildFinished replaces a held card's data and
 * shows its built state. UpdateWonderCardHight marks each unbuilt card with whether it can be
 * built and at what gold cost, using Duel_WonderCardHelper. Clicking a slot opens the see-or-build
 * panel for that card.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelPlayerWondersCard : MonoBehaviour
{
    [SerializeField] private Sprite  spriteFree;
    [SerializeField] private Sprite spriteUntake;
    [SerializeField] private Sprite spriteCost;
    [SerializeField] private Sprite spriteTextFree;
    [SerializeField] private Sprite spriteTextUnbuild;

    public Duel_PanelSeeOrBuildWonderCard panelSeeOrBuildWonderCard;

    /// <summary>
    /// 玩家还是对手
    /// </summary>
    public PlayerDiff playerDiff;

    /// <summary>
    /// Slot i holds the card shown at Pos i, and null means empty; Duel_PanelPlayerInfo also scans
    /// it for duplicates.
    /// </summary>
    public Duel_WonderCardBean[] wonderCradBeans = new Duel_WonderCardBean[4];
    /// <summary>
    /// Hides the card and its circle marker in every slot and clears the beans, so later AddCard
    /// calls refill from slot 0.
    /// </summary>
    public void InitPanel()
    {
        for (int i = 0; i < wonderCradBeans.Length; i++)
        {
            transform.Find("Content/Pos" + i + "/WonderCard" + i).gameObject.SetActive(false);
            transform.Find("Content/Pos" + i + "/WonderCard" + i + "/ImageCircle").gameObject.SetActive(false);
            wonderCradBeans[i] = null;
        }
    }
    /// <summary>
    /// A null bean or a card number already present returns without change; with all four slots
    /// full the card is dropped. A new card gets its built marker, image and slot shown.
    /// </summary>
    public void AddCard(Duel_WonderCardBean wonderCradBean)
    {

        if (wonderCradBean != null)
        {
            foreach (Duel_WonderCardBean duel_WonderCardBean in wonderCradBeans)
            {
                if (duel_WonderCardBean!=null && wonderCradBean.cardNo == duel_WonderCardBean.cardNo)
                {
                    return;
                }
            }

            for (int i = 0; i < wonderCradBeans.Length; i++)
            {
                if (wonderCradBeans[i] == null)
                {
                    wonderCradBeans[i] = wonderCradBean;

                    transform.Find("Content/Pos" + i + "/WonderCard" + i + "/ImageFinishedStatus").gameObject.SetActive(wonderCradBean.isBuilt);
                    transform.Find("Content/Pos" + i + "/WonderCard" + i + "/Image").GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard(wonderCradBean.cardNo);
                    transform.Find("Content/Pos" + i + "/WonderCard" + i).gameObject.SetActive(true);
                    return;
                }
            }
        }
      
    }

    /// <summary>
    /// Built or empty slots only have their text and hint hidden. For an unbuilt card, buildable at
    /// cost 0 shows the free circle and free hint, buildable at cost N shows the cost circle and
    /// "N金" (totalCost 4 gives "4金"), and not buildable shows the untake circle and unbuild hint.
    /// </summary>
    public void UpdateWonderCardHight(Duel_PlayerInfo playerInfo)
    {
        if (playerInfo == null) { return; }

        for (int i = 0; i < wonderCradBeans.Length; i++)
        {
            if (wonderCradBeans[i] != null && !wonderCradBeans[i].isBuilt)
            {
                Image ImageCircle = transform.Find("Content/Pos" + i + "/WonderCard" + i + "/ImageCircle").GetComponent<Image>();
                Text textGold = transform.Find("Content/Pos" + i + "/WonderCard" + i + "/TextHint").GetComponent<Text>();
                Image imageHint = transform.Find("Content/Pos" + i + "/WonderCard" + i + "/ImageHint").GetComponent<Image>();

                ImageCircle.gameObject.SetActive(true);

                Duel_WonderCardHelper.BuildConditionsResult result = Duel_WonderCardHelper.GetInstance().BuildConditions(playerInfo, wonderCradBeans[i].cardNo);

                if (result.canTake)
                {

                    if (result.totalCost == 0)
                    {
                        ImageCircle.sprite = spriteFree;
                        textGold.gameObject.SetActive(false);

                        imageHint.sprite = spriteTextFree;
                        imageHint.gameObject.SetActive(true);

                    }
                    else
                    {
                        ImageCircle.sprite = spriteCost;
                        textGold.gameObject.SetActive(true);
                        textGold.text = string.Format("{0}金", result.totalCost);
                        textGold.color = new Color(255, 255, 0, 255);

                        imageHint.gameObject.SetActive(false);
                    }
                }
                else
                {
                    ImageCircle.sprite = spriteUntake;
                    textGold.gameObject.SetActive(false);

                    imageHint.sprite = spriteTextUnbuild;
                    imageHint.gameObject.SetActive(true);
                }
            }
            else
            {
                transform.Find("Content/Pos" + i + "/WonderCard" + i + "/TextHint").GetComponent<Text>().gameObject.SetActive(false);
                transform.Find("Content/Pos" + i + "/WonderCard" + i + "/ImageHint").GetComponent<Image>().gameObject.SetActive(false);
            }
            
        }
    }

    /// <summary>
    /// Finds the slot by card number, replaces its bean with the given one, refreshes the built
    /// marker and image and hides the hint circle; an unknown card number changes nothing.
    /// </summary>
    public void BuildFinished(Duel_WonderCardBean wonderCradBean)
    {

        if (wonderCradBean != null)
        {
            for (int i = 0; i < wonderCradBeans.Length; i++)
            {
                if (wonderCradBeans[i] != null && wonderCradBeans[i].cardNo == wonderCradBean.cardNo)
                {
                    wonderCradBeans[i] = wonderCradBean;
                    wonderCradBeans[i] = wonderCradBean;

                    transform.Find("Content/Pos" + i + "/WonderCard" + i + "/ImageFinishedStatus").gameObject.SetActive(wonderCradBean.isBuilt);
                    transform.Find("Content/Pos" + i + "/WonderCard" + i + "/Image").GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard(wonderCradBean.cardNo);
                    transform.Find("Content/Pos" + i + "/WonderCard" + i).gameObject.SetActive(true);
                    transform.Find("Content/Pos" + i + "/WonderCard" + i + "/ImageCircle").gameObject.SetActive(false);

                    return;
                }
            }

        }
    }

    /// <summary>
    /// In tutorial mode only slot 2 responds, and its click also finishes the current guide step;
    /// outside it, indices beyond 0 to 3 are ignored. The second Show argument tells the panel
    /// whether this side is the local player's.
    /// </summary>
    public void OnClicked_SelectCard(int index) 
    {
        if (Duel_Game.runMode == RunMode.Tutorial)
        {
            if (index == 2)
            {
                panelSeeOrBuildWonderCard.Show(wonderCradBeans[index].cardNo, playerDiff == PlayerDiff.self);
                //播放操作的音效
                Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
                Duel_Guide.Instance().OnStepFinish();
            }     
        }
        else 
        {
            if (index < 0 || index > wonderCradBeans.Length - 1)
            {
                return;
            }

            panelSeeOrBuildWonderCard.Show(wonderCradBeans[index].cardNo, playerDiff == PlayerDiff.self);
            //播放操作的音效
            Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
        }
    }

    /// <summary>
    /// World position of the card image in the given slot, used by
    /// Duel_PanelPlayerInfo.GetWonderCardPosition.
    /// </summary>
    public Vector3 GetWonderCardPosition(int index)
    {
        return transform.Find("Content/Pos" + index + "/WonderCard" + index + "/Image").position;
    }
}
