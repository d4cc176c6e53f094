/*
 * Panel for one era card, offering to build it or abandon it for gold. Show fills the card image,
 * the gold gained by abandoning and either the build cost or a disabled build button, from
 * BuildConditions. The build and abandon clicks send their message only if the table card still
 * exists; in tutorial mode each only advances the guide step that matches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Duel_PanelBuildEraCard : MonoBehaviour
{
    public Image imageCard;
    public Text textAbandon;
    public Text textBuild;
    public Button btnBuild;
    private int cardNo;
    private int abandonToGetGold;


    public void Show(int cardNo) {

        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(true);

        this.cardNo = cardNo;
        imageCard.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteEraCard(cardNo);

        gameObject.SetActive(true);

        Duel_PlayerInfo player = Duel_Game.Instance().GetSelfPlayerInfo();
        if (player.earCards.ContainsKey(3)) {
            // Abandoning pays 2 gold plus one per card the player holds under key 3, e.g. three
            // such cards give +5.
            abandonToGetGold = 2 + player.earCards[3].Count;
        }
        else {
            abandonToGetGold = 2;
        }

        textAbandon.text = "+" + abandonToGetGold.ToString() + "金";
        textAbandon.color = new Color(255, 255, 0, 255);

        Duel_TableEraCard.BuildConditionsResult result = Duel_Game.Instance().GetTableEraCard(cardNo).BuildConditions(player);
        // Three states: cannot build disables the button, zero cost shows a free build, a positive
        // cost shows the amount.
        if (!result.canTake) {
            textBuild.text = "无法建造";
            textBuild.color = new Color(255, 0, 0, 255);
            btnBuild.enabled = false;
        }
        else {
            if (result.canTake && result.totalCost == 0) {
                textBuild.text = "免费建造";
                textBuild.color = new Color(0, 255, 0, 255);
                btnBuild.enabled = true;
            }
            else if (result.canTake && result.totalCost > 0) {
                textBuild.text = "-" + result.totalCost.ToString() + "金";
                textBuild.color = new Color(255, 255, 0, 255);
                btnBuild.enabled = true;
            }
        }



        Transform des = transform.Find("Content/CardDescription").transform;
        Duel_EraCard_Data eraData = Duel_Create_EraCard.GetInstance().GetEraCardData(cardNo);
        // The description block is shown only for a non-empty description.
        if (eraData != null && eraData.description != null && eraData.description.Length > 0) {
            des.gameObject.SetActive(true);
            des.Find("TextDes").GetComponent<Text>().text = eraData.description;
        }
        else {
            des.gameObject.SetActive(false);
        }
    }

    public void Dismiss() {
        gameObject.SetActive(false);
    }

    public void OnClick_Build() {
        Duel_TableEraCard tableEraCard = Duel_Game.Instance().GetTableEraCard(cardNo);

        if (Duel_Game.runMode == RunMode.Tutorial) {
            // Advances only the guide step that expects building; the abandon button checks the
            // opposite.
            if (Duel_Guide.Instance().isBuildCard) {
                Duel_Guide.Instance().OnStepFinish();
            }
            return;
        }

        // Unity object test: a missing table card counts as already built and shows a message
        // instead.
        if (tableEraCard) {
            NetManager.Instance().netSendMsg.duel.SendBuildEarCard(cardNo, tableEraCard.GetBuildCardNeedRes(Duel_Game.Instance().GetSelfPlayerInfo()));
            Dismiss();
        }
        else {
            CommonFunc.ShowMessage("此卡牌已建造！", 0);
        }


        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void OnClick_Abandon() {
        Duel_TableEraCard tableEraCard = Duel_Game.Instance().GetTableEraCard(cardNo);

        if (Duel_Game.runMode == RunMode.Tutorial) {
            if (!Duel_Guide.Instance().isBuildCard) {
                Duel_Guide.Instance().OnStepFinish();
            }
            return;
        }

        if (tableEraCard) {
            NetManager.Instance().netSendMsg.duel.SendAbandonEraCard(cardNo);
            Dismiss();
        }
        else {
            CommonFunc.ShowMessage("此卡牌已弃掉！", 0);
        }

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }

    public void OnClick_Close() {
        if (Duel_Game.runMode == RunMode.Tutorial) {
            return;
        }

        // Only closing reports the panel closed; Dismiss after a build or abandon just hides it.
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose(false);
        Dismiss();

        Duel_AudioManager.Instance.PlayOperateSound("Sound_CommoButtonClick");
    }
}
