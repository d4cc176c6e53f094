/*
 * Detail panel for a single wonder card. When the card belongs to the local player and may be
 * built, it also shows a build button and the cost. Show loads the card data and artwork, then
 * calls Refresh_PanelData. That method decides whether the button and cost label appear and caches
 * buildResult. OnClick_Build passes the card to the wonder-foundation confirm panel and marks
 * Duel_Game as building a wonder. SetIsBuildEnable has to be called with true before any build can
 * be offered.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
public class Duel_PanelSeeOrBuildWonderCard : MonoBehaviour
{

    public Text textName;
    public Text textDescrible;
    public Image imageCard;
    // 不能建造的标记
    public Text unableBuildFlag;

    private int cardNo = 0;
    private Duel_WonderCardHelper.BuildConditionsResult buildResult;
    private Duel_WonderCard_Data wonderCardData;

    private bool isSelf;

    /// <summary>
    /// Starts false and is reset after each build click, so the button only shows after
    /// SetIsBuildEnable(true).
    /// </summary>
    private bool isBuildEnable = false;

    public void Show(int cardNo,bool isSelf)
    {
        if ( cardNo <= 0 )
        {
            return;
        }
        this.isSelf = isSelf;
        this.cardNo = cardNo;
        wonderCardData = Duel_WonderCardHelper.GetInstance().GetWonderCardData( cardNo );

        textName.text = wonderCardData.name;
        textDescrible.text = wonderCardData.description;
        imageCard.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteWonderCard( cardNo );

        gameObject.SetActive( true );

        Refresh_PanelData();

		Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose( true );
    }

    public void Refresh_PanelData()
    {
        GameObject objectBtnBuild = transform.Find( "Content/BtnBuild" ).gameObject;

        Text exprendText = transform.Find( "Content/TextSpandNum" ).GetComponent<Text>();

        Dictionary<int,Duel_WonderCardBean> selfWonders = Duel_Game.Instance().GetSelfPlayerInfo().wonders;
        // The check is made against the local player's wonders. A card the local player does not
        // own always hides the build controls.
        if ( selfWonders != null && selfWonders.ContainsKey( cardNo ) )
        {
            // When viewing the opponent, the build controls are always hidden.
            if ( !isSelf )
            {
                objectBtnBuild.SetActive( false );
                exprendText.gameObject.SetActive( false );

                // 对手就不显示了
                return;
            }
            if ( selfWonders[cardNo].isBuilt || !isBuildEnable )
            {
                objectBtnBuild.SetActive( false );
                exprendText.gameObject.SetActive( false );
                return;
            }
            objectBtnBuild.SetActive( true );
            exprendText.gameObject.SetActive( true );

            // buildResult is only computed here, when the button is shown. OnClick_Build reads
            // this cached value.
            buildResult = Duel_WonderCardHelper.GetInstance().BuildConditions( Duel_Game.Instance().GetSelfPlayerInfo(), cardNo );

            // There are three outcomes: the card cannot be built, it costs nothing, or it costs
            // totalCost gold, shown for example as "-3金" when the cost is 3.
            if ( !buildResult.canTake )
            {
                exprendText.text = "无法建造";
                exprendText.color = new Color( 255F, 0F, 0F, 255F );
            }
            else if ( buildResult.canTake && buildResult.totalCost == 0 )
            {
                exprendText.text = "免费建造";
                exprendText.color = new Color( 0F, 255F, 0F, 255F );
            }
            else if ( buildResult.canTake && buildResult.totalCost > 0 )
            {
                exprendText.text = "-" + buildResult.totalCost + "金";
                exprendText.color = new Color( 255F, 255F, 0F, 255F );
            }
        }
        else
        {
            objectBtnBuild.SetActive( false );
            exprendText.gameObject.SetActive( false );
        }
    }

    public void Dismiss()
    {
        gameObject.SetActive( false );
    }

    // 建造过建造时代卡 不可建造
    public void SetIsBuildEnable(bool isBuildEnable)
    {
        this.isBuildEnable = isBuildEnable;
    }

    public void OnClick_Build()
    {
        // In the tutorial, clicking build only finishes the guide step and sends nothing.
        if ( Duel_Game.runMode == RunMode.Tutorial )
        {
            // 教程手动结束
            Duel_Guide.Instance().OnStepFinish();
            return;
        }
        if ( !buildResult.canTake )
        {
            CommonFunc.ShowMessage( "资源不够无法建造奇观！" );
            return;
        }

        if ( Duel_Game.Instance().IsBuildWondersCard() )
        {
            //已经开始造奇观
            CommonFunc.ShowMessage( "已经建造七个奇观，不能再建造奇观！" );
            return;
        }

        // Looks up the confirm panel by its path under the root "/Canvas" object and gives it the
        // card number to build.
        GameObject.Find( "/Canvas" ).transform.Find( "PanelConfirmWonderFoundation" ).GetComponent<Duel_PanelConfirmWonderFoundation>().SetBuildWonderCardNo( cardNo );

        Duel_Game.Instance().SetBuildWonder( true );

        Dismiss();

        // Clears the flag, so a later Show hides the build button until it is re-enabled.
        this.isBuildEnable = false;

		Duel_AudioManager.Instance.PlayOperateSound( "Sound_CommoButtonClick" );
    }

    public void OnClick_Close()
    {
        // In the tutorial the close button does nothing, so the guide decides when the panel goes
        // away.
        if ( Duel_Game.runMode == RunMode.Tutorial )
        {
            return;
        }

        Dismiss();

        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose( false );

        Duel_AudioManager.Instance.PlayOperateSound( "Sound_CommoButtonClick" );
    }
}
