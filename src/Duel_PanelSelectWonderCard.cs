using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using System;

/// <summary>
/// Wonder draft panel. InitWonderCardsData picks a four-card window for the current turn, looks up
/// how many cards must be taken, resets the selection and draws the slots. Card clicks toggle
/// selection circles: several cards when two may be taken, one card otherwise. OnClicked_Confirm
/// checks the count, then either sends it or advances the tutorial, and disables further confirms.
/// SelectedWondersFinshed animates the taken cards from their slots to the player panel and hands
/// off to Duel_Game when the animation finishes.
/// </summary>
public class Duel_PanelSelectWonderCard : MonoBehaviour
{
	private List< int > wonderCardIDs;
	private int turn;

	private List< int > selectedCardIDs = new List< int > ();

	private int maxNum = 1;
	private bool isEnable = true;
	/// <summary>
	/// Maps each turn 0 to 5 to the number of cards to pick. For example, turn 1 requires two cards
	/// and turn 2 requires one.
	/// </summary>
	private int[] selectednum = new int[] { 1, 2, 1, 1, 2, 1 };

	public void InitWonderCardsData (List< int > wonderCardIDs, int turn)
	{
		// A turn outside the table hides the panel and leaves the previous state unchanged.
		if ( turn < 0 || turn >= selectednum.Length )
		{
			gameObject.SetActive (false);
			return;
		}
		this.turn = turn;
		// Turns 0 to 2 use ids 0 to 3, and turns 3 to 5 use ids 4 to 7. For the later turns the
		// list needs at least eight entries, or GetRange throws.
		if (turn <= 2) {
			this.wonderCardIDs = wonderCardIDs.GetRange (0, 4);
		} else {
			this.wonderCardIDs = wonderCardIDs.GetRange (4, 4);
		}

		maxNum = selectednum [turn];
		selectedCardIDs.Clear ();

		InitPanelData ();

		gameObject.SetActive (true);
	}

	public void UpdateTitleHint( string title )
	{
		if ( title == null || title.Length <= 0 )
		{
			return;
		}
		transform.Find( "Content/TextTitle" ).GetComponent<Text>().text = title;
	}

	private void InitPanelData ()
	{
		if (wonderCardIDs != null) {
			transform.Find ("Content/TextTitle").GetComponent<Text> ().text = string.Format( "请选择{0}张奇观卡", maxNum );

			// 隐藏所有选择框
			Transform cardsObjectTransform = transform.Find ("Content/WonderCards").transform;
			for (int i = 0; i < cardsObjectTransform.childCount; i++) {
				cardsObjectTransform.GetChild (i).Find ("Card" + i + "/ImageSelectedCircle").GetComponent<Image> ().gameObject.SetActive (false);
			}

			for (int i = 0; i < wonderCardIDs.Count; i++) {
				Transform cardTransform = transform.Find ("Content/WonderCards/Pos" + i + "/Card" + i).transform;

				// An id of -1 means the slot is already taken, so the whole card object is hidden.
				if ( wonderCardIDs[i] != -1 )
				{
					cardTransform.gameObject.SetActive (true);
					Image image = cardTransform.Find ("ImageCard").GetComponent<Image> ();
					image.gameObject.SetActive (true);
					image.sprite = Duel_Game.Instance ().GetSpriteManager ().GetSpriteWonderCard (wonderCardIDs [i]);
				}
				else
				{
					cardTransform.gameObject.SetActive( false );
				}
			}

			// The info area stays hidden until the first card click fills it.
			transform.Find ("Content/CardInfo").gameObject.SetActive (false);
		}

		// 设置确定按钮状态
		transform.Find("Content/Button").GetComponent<Button>().interactable = isEnable;

		gameObject.SetActive (true);
	}


	/// <summary>
	/// The redraw happens before maxNum changes. When selection is disabled, later clicks use
	/// single-selection.
	/// </summary>
	public void SetSelectedEnable(bool enable)
	{
		isEnable = enable;
		InitPanelData ();

		if (!enable)
		{
			maxNum = 1;
		}
	}
		
	public void OnClicked_CardSelected (int index)
	{
		Duel_AudioManager.Instance.PlayOperateSound( "Sound_CommoButtonClick" );
		Transform cardsObjectTransform = transform.Find ("Content/WonderCards");
		Image image = transform.Find ("Content/WonderCards/Pos" + index + "/Card" + index + "/ImageSelectedCircle").GetComponent<Image> ();

		if ( Duel_Game.runMode == RunMode.Tutorial )
		{
			// In the tutorial, slot 2 is ignored during a two-card pick, and only slot 0 responds
			// during a one-card pick.
			if ( maxNum == 2 && index == 2 )
			{
				return ;
			}
			if ( maxNum == 1 && index != 0 )
			{
				return;
			}
		}

		if (maxNum == 2) {
			// At the limit, clicking a selected card deselects it, and clicking any other card
			// only shows the "maximum" message.
			if ( selectedCardIDs.Count >= maxNum )
			{
				if ( image.gameObject.activeInHierarchy )
				{
					image.gameObject.SetActive (false);
					selectedCardIDs.Remove( wonderCardIDs[index] );
					return;
				}
				else
				{
					CommonFunc.ShowMessage( string.Format("最多选取{0}张", maxNum) );
					return;
				}
			}
			else
			{
				if (image.gameObject.activeInHierarchy)
				{
					image.gameObject.SetActive (false);
					selectedCardIDs.Remove( wonderCardIDs[index] );
				} else {
					image.gameObject.SetActive (true);
					selectedCardIDs.Add( wonderCardIDs[index] );
				}
			}
		} else {

			// In single mode, only the clicked card's circle is turned on and the selection is
			// replaced with that card.
			for ( int i = 0; i < cardsObjectTransform.childCount; i++ )
			{
				Image image1 = cardsObjectTransform.GetChild( i ).Find( "Card" + i + "/ImageSelectedCircle" ).GetComponent<Image>();
				if ( i == index )
				{
					image1.gameObject.SetActive( true );
					selectedCardIDs.Clear();
					selectedCardIDs.Add( wonderCardIDs[index] );
				}
				else
				{
					image1.gameObject.SetActive( false );
				}
			}
		}

		// The info shows whichever card was clicked last, even if that click just deselected it.
		transform.Find ("Content/CardInfo").gameObject.SetActive (true);
		transform.Find ("Content/CardInfo/TextName").GetComponent<Text> ().text = Duel_WonderCardHelper.GetInstance ().GetWonderCardData (wonderCardIDs [index]).name;
		transform.Find ("Content/CardInfo/TextDiscrible").GetComponent<Text> ().text = Duel_WonderCardHelper.GetInstance ().GetWonderCardData (wonderCardIDs [index]).description;
	}

	public void OnClicked_Confirm ()
	{
		if ( Duel_Game.runMode == RunMode.Replay )
		{
			return;
		}

		// While disabled, a click only plays the sound.
		if (isEnable)
		{
			if (selectedCardIDs.Count <= 0 )
			{
				return;
			}
			if (selectedCardIDs.Count > maxNum)
			{
				CommonFunc.ShowMessage( string.Format( "最多选择{0}张！", maxNum ) );
				return;
			}
			if (selectedCardIDs.Count < maxNum)
			{
				CommonFunc.ShowMessage( string.Format( "请选择{0}张！", maxNum ) );
				return;
			}

			//warming  完成了选择奇观卡 发送协议给服务器
			int[] confirmwonders = new int[selectedCardIDs.Count];
			for ( int i = 0; i < selectedCardIDs.Count; i++ )
			{
				confirmwonders[i] = selectedCardIDs[i];
			}
			if ( Duel_Game.runMode == RunMode.Tutorial )
			{
				Duel_Guide.Instance().OnStepFinish();
			}
			else
			{
				NetManager.Instance().netSendMsg.duel.Send_SelectWonderCardComplete( confirmwonders, turn );
			}
			// Blocks repeat confirms until SetSelectedEnable(true) or another action re-enables
			// it.
			isEnable = false;
		}

		Duel_AudioManager.Instance.PlayOperateSound( "Sound_CommoButtonClick" );
    }

    // 消失
    public void Dismiss()
    {
        gameObject.SetActive( false );
    }

    /// <summary>
    /// 当奇观卡选择完成通知到客户端
    /// </summary>
    /// <param name="turn">奇观卡选择回合</param>
    /// <param name="confirmId">哪一位玩家选择完成</param>
    /// <param name="wonderNos">确定拿的奇观卡</param>
    public void SelectedWondersFinshed( int playerId, int turn,int confirmId, int[] wonderNos )
    {
        //warming 显示删掉的四张奇观卡 发送动画之后，然后删除那四张刚选的奇观卡,关闭选择奇观卡界面，讲玩家的奇观都显示玩家头像面板上

        Vector3[] positions = new Vector3[wonderNos.Length];//原始位置
        Vector3[] tagNames = new Vector3[wonderNos.Length];// 目标位置
        for ( int i = 0; i < wonderNos.Length; i++ )
        {
            int cardPos = Duel_Game.Instance().GetWonderCardPositionIndex( wonderNos[i] );//奇观卡在选择面板上的位置索引
            // Only slots 0 to 3 are valid. An invalid position returns before the animation, and
            // cards hidden in earlier iterations stay hidden.
            if ( cardPos < 0 || cardPos > 3 )
            {
                return;
            }
            // warming 隐藏卡上面的选择卡图标
            Image imageCircle = transform.Find( "Content/WonderCards/Pos" + cardPos + "/Card" + cardPos + "/ImageSelectedCircle" ).GetComponent<Image>();
            // warming 隐藏卡
            Image cardImage = transform.Find( "Content/WonderCards/Pos" + cardPos + "/Card" + cardPos + "/ImageCard" ).GetComponent<Image>();
            //warming 隐藏奇观卡
            cardImage.gameObject.SetActive( false );
            imageCircle.gameObject.SetActive( false );
            positions[i] = cardImage.transform.position;
            if ( Duel_Game.Instance().GetPlayerInfoById( confirmId ).wonders.Count >= 0 )
            {
                // Target slots continue after the wonders the player already owns. With two owned,
                // i=0 goes to slot 2 and i=1 to slot 3.
                cardPos = Duel_Game.Instance().GetPlayerInfoById( confirmId ).wonders.Count + i;
                tagNames[i] = Duel_Game.Instance().GetPanelPlayerInfoById( confirmId ).GetWonderCardPosition( cardPos );
            }
        }


        Duel_AnimaWonderCard.Instance().PlayerAnim( wonderNos, positions, tagNames );
        // Duel_Game's info update runs only when the animation reports that it has finished.
        Duel_AnimaWonderCard.Instance().eventAnimFinish = () =>
        {
            Duel_Game.Instance().PlayAnimSelectedWondersFishedUpdateInfo( playerId, turn, confirmId, wonderNos );
        };
    }
}
