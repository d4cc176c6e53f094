/*
 * Panel for browsing a list of era cards in an enhanced scroll view. In build mode the selected
 * card is sent as a free build from the discard pile. In abandon mode an opponent card is
 * destroyed. Show fills the scroll view and sets which buttons and title are visible. Each
 * selection updates the "(n/total)" counter and cardNo. BuildEraCard and AbandonOppoCard send the
 * current cardNo to the server and then close the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Duel_PanelSeeOrBuildEraCards : MonoBehaviour
{

    public enum SeeOrBuildType
    {
        SeeEraCard = 0,
        BuildEraCard,
        AbandonOppoCard
    }

    public Text textSort;

    public Text textTitle;

    public Button btnBuild;

    public Button btnAbandon;

    public Duel_EnhanceScrollView enhanceScrollView;

    // 不能建造
    private int cardNo = -1;

    // 不能抛弃
    private int oppo_playerid = -1;
    private int cardType = -1;
    private int[] cardIDs;

    public void Show(int[] cardIDs, SeeOrBuildType seeOrBuildType)
    {
        this.cardIDs = cardIDs;

        // SelectItem is attached so that selections in the scroll view update the counter and
        // cardNo.
        enhanceScrollView.SelectItemEvent += new Duel_EnhanceScrollView.SelectItemEventHandler( SelectItem );
        enhanceScrollView.Init( cardIDs );

        gameObject.SetActive( true );

        btnBuild.gameObject.SetActive( seeOrBuildType == SeeOrBuildType.BuildEraCard );

        btnAbandon.gameObject.SetActive( seeOrBuildType == SeeOrBuildType.AbandonOppoCard );
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose( true );

        switch ( seeOrBuildType )
        {
            case SeeOrBuildType.SeeEraCard:
                textTitle.text = "";
                textTitle.gameObject.SetActive( false );
                break;
            case SeeOrBuildType.BuildEraCard:
                textTitle.text = "请从弃牌堆中挑选一张卡牌免费建造";
                textTitle.gameObject.SetActive( true );
                break;
            case SeeOrBuildType.AbandonOppoCard:
                textTitle.text = "请摧毁对手一张卡牌";
                textTitle.gameObject.SetActive( true );
                break;
        }
    }

    /// <summary>
    /// Has to be called before AbandonOppoCard. Otherwise the -1 defaults make that method return
    /// without sending anything.
    /// </summary>
    public void SetAbandonCardType(int playerId,int cardType)
    {
        this.oppo_playerid = playerId;
        this.cardType = cardType;
    }

    public void SelectItem(int index)
    {
        // Converts the zero-based index for display, so index 0 of five cards shows "(1/5)".
        textSort.text = "(" + ( index + 1 ) + "/" + cardIDs.Length + ")";
        // cardNo stays at -1 until something is selected, so build and abandon do nothing before a
        // selection.
        cardNo = cardIDs[index];
    }


    public void Dismiss()
    {
        if ( enhanceScrollView != null )
        {
            enhanceScrollView.DestroyPrefabsItems();
        }
        gameObject.SetActive( false );
    }

    public void OnCloseClicked()
    {
        Dismiss();
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose( false );

        Duel_AudioManager.Instance.PlayOperateSound( "Sound_CommoButtonClick" );
    }

    public void BuildEraCard()
    {
        // In replay mode the user's choices are ignored and nothing is sent.
        if ( Duel_Game.runMode == RunMode.Replay )
        {
            return;
        }

        if ( cardNo <= 0 )
        {
            return;
        }

        // warming 发送建造时代卡 协议
        NetManager.Instance().netSendMsg.duel.Send_BuildAbandonCard( cardNo );
        Dismiss();
    }

    public void AbandonOppoCard()
    {
        if ( Duel_Game.runMode == RunMode.Replay )
        {
            return;
        }

        if ( cardNo <= 0 )
        {
            return;
        }
        if ( oppo_playerid < 0 || cardType <= 0 )
        {
            return;
        }

        // warming 发送抛弃对手卡 协议
        NetManager.Instance().netSendMsg.duel.Send_AbandonOppoHandCard( oppo_playerid, cardNo, cardType );
        Dismiss();
    }

}
