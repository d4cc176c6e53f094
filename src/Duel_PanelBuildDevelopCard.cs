/*
 * Panel for picking one of up to five develop cards and sending that pick. ShowDevelopCard stores
 * the IDs and whether the pick is for a wonder action, then Refresh_Panel fills one child slot per
 * ID and preselects the first positive one. DevelopCard_OnClick changes the pick, and
 * BuildDevelopCard sends cardid unless in replay or tutorial mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelBuildDevelopCard : MonoBehaviour {
    private int[] cardIds;
    /// <summary>
    /// Picked develop card ID; -1 after an empty call to ShowDevelopCard.
    /// </summary>
    private int cardid = -1;
    [SerializeField]
    private Text textDescription;
    private bool isWonderAction;

    public void ShowDevelopCard(int[] cardids,bool flag) {
        // Null or empty input clears the pick and leaves the panel's visibility as it was.
        if(cardids==null || cardids.Length == 0) {
            cardid = -1;
            return;
        }
        this.cardIds = cardids;
        isWonderAction = flag;

        gameObject.SetActive(true);

        Refresh_Panel();
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);
    }

    public void Dismiss() {
        gameObject.SetActive(false);
    }

    void Refresh_Panel() {
        Image imgChoose = transform.Find("Content/Image").GetComponent<Image>();
        Transform others = transform.Find("Content/RightDevelop").transform;

        RectTransform othersPos = others.GetComponent<RectTransform>();
        // The row of cards sits further left for a wonder action.
        if (isWonderAction) {
            othersPos.anchoredPosition = new Vector2(-100, 0);
        }
        else {
            othersPos.anchoredPosition = new Vector2(-50, 0);
        }

        // Slots are filled only when the ID count equals the number of child slots; otherwise the
        // panel keeps its previous contents.
        if (cardIds.Length == others.childCount) {
            for (int i = 0; i < cardIds.Length; i++) {
                Image img = others.GetChild(i).Find("Image" + i.ToString()).GetComponent<Image>();

                Image imgCircle = others.GetChild(i).Find("ImageCircle").GetComponent<Image>();
                imgCircle.gameObject.SetActive(false);

                // A non-positive ID hides that slot's image.
                if (cardIds[i] > 0) {
                    img.gameObject.SetActive(true);
                    img.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelop(cardIds[i]);
                }
                else {
                    img.gameObject.SetActive(false);
                }
            }

            // Preselects the first slot with a positive ID: marks its circle and shows its large
            // sprite and description.
            for (int i = 0; i < cardIds.Length; i++) {
                if (cardIds[i] > 0) {
                    cardid = cardIds[i];

                    Image imgCircle = others.GetChild(i).Find("ImageCircle").GetComponent<Image>();
                    imgCircle.gameObject.SetActive(true);

                    imgChoose.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelopLight(cardid);
                    textDescription.text = Duel_Create_DevelopCard.Instance().GetDevelopCardData(cardid).description;


                    break;
                }
            }
        }
    }

    public void DevelopCard_OnClick(int index) {
        // Only indexes 0 to 4 are handled, and in tutorial mode only the first.
        if(index <0 || index > 4) {
            return;
        }

        if (Duel_Game.runMode == RunMode.Tutorial) {
            if (index != 0) {
                return;
            }
        }

        Image bg = transform.Find("Content/Image").GetComponent<Image>();
        cardid = cardIds[index];
        bg.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelopLight(cardid);
        textDescription.text = Duel_Create_DevelopCard.Instance().GetDevelopCardData(cardid).description;

        Transform others = transform.Find("Content/RightDevelop").transform;
        for (int i = 0; i < others.childCount; i++) {
            Image imgCircle = others.GetChild(i).Find("ImageCircle").GetComponent<Image>();
            if (i == index) {
                imgCircle.gameObject.SetActive(true);
            }
            else {
                imgCircle.gameObject.SetActive(false);
            }
        }

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void BuildDevelopCard() {
        if (Duel_Game.runMode == RunMode.Replay) {
            return;
        }

        if (Duel_Game.runMode == RunMode.Tutorial) {
            Duel_Guide.Instance().OnStepFinish();
            return;
        }


        // The second argument is 2 for a wonder action and 1 otherwise.
        NetManager.Instance().netSendMsg.duel.Send_SelectDevelopSignComplete(cardid,isWonderAction?2:1);

        gameObject.SetActive(false);
    }
}
