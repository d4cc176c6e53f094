using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Manila{

/// <summary>
/// Debug scene driver that plays moves and animations with fixed values instead of server data.
/// </summary>
public class GameTemp : MonoBehaviour {

		// 航海士－船を希望位置に動かすためのパネルオブジェクト
		public PanelNavigatorMoveShip panelNavigatorMoveShip;
		
		// 玩家数パネル
		public PanelPlayer[] panelPlayers;
		
		// 海賊が船に乗るための赤いボタン
		public RedCostButton pirateRedCostButton;
		
		// 海賊の移動先ボタン
		public RedCostButton pirateToRedCostButton;
		
		// 乗客
		public GameObject partner;
		
		// 平位置取得
		public GameObject endPostion;
		
		// 平位置取得
		public GameObject endPostion2;
		
		// 船
		public Ship[] ship;
		
		// サイコロ
		public Dice[] dices;
		
		// 乗客
		private Partner partner0;
		
		// Use this for initialization
		void Awake () {
			
		}


		// デバッグ用
		void Start(){
			
			// State ...
			this.partner0 = GameObject.Instantiate(partner).GetComponent<Partner>();
			
			// Only the first player panel is shown, and all the debug animations target that
			// panel.
			panelPlayers[0].gameObject.SetActive(true);
		}
		
		private void rock(){
			
			// 動作
			this.dices[0].gameObject.SetActive(true);
			
			// 出目
			this.dices[0].StayNum(3);
			
			// StayNum(3) is set before StartRock so the dice can show that fixed face.
			this.dices[0].StartRock();
			
		}

		// デバッグ用
		public void ShipMove()
		{
			// デバッグ用-3つの積荷を用意
			Goods[] stocks = new Goods[3];
			// Throws if these scene paths are missing, because the Find results are used without
			// null checks.
			stocks[0] = GameObject.Find("/Game/Goods/stock1").GetComponent<Goods>();
			stocks[1] = GameObject.Find("/Game/Goods/stock2").GetComponent<Goods>();
			stocks[2] = GameObject.Find("/Game/Goods/stock3").GetComponent<Goods>();
			
			// 船に積荷を積む
			ship[0].CarryGoods(stocks[0]);
			
			// 5進む？
			ship[0].nextMove(5);
			
			// 船に積荷を積む
			ship[1].CarryGoods(stocks[1]);
			
			// 8進む？
			ship[1].nextMove(8);
			
			// 船に積荷を積む
			ship[2].CarryGoods(stocks[2]);
			
			// 10進む？
			ship[2].nextMove(10);
			
			// 現在地のIndex
			int[] currentChannels = new int[3];
			// Read after nextMove, which has already stored the target channel even while the
			// tween is still running.
			currentChannels[0] = ship[0].GetCurrentChannel();
			currentChannels[1] = ship[1].GetCurrentChannel();
			currentChannels[2] = ship[2].GetCurrentChannel();
			
			// 船をパネルで移動させる
			panelNavigatorMoveShip.Show(
				this.ship, 
				currentChannels, 
				2, // future setting 
				100	// future setting 
			);
		}

		// デバッグ用
		public void JumpToShip()
		{
			// アニメーションを再生
			Anim_PirateBoard animPirateBoard = new Anim_PirateBoard(partner0, pirateToRedCostButton);
			animPirateBoard.Play();
		}
		
		/// <summary>
		/// アニメーション再生─PutPartner
		/// </summary>
		/// <returns>The put partner.</returns>
		public IEnumerator playAnimation_PutPartner()
		{
			// 10 times
			int count = 0;
			// Starts a new placement every second without waiting for the previous one to finish,
			// so up to ten animations may overlap.
			while (count < 10)
			{
				// Fly Coin with a partner
				Anim_PutPartner animHavestPartner = new Anim_PutPartner 
				(
					this,
					this.panelPlayers[0],
					this.endPostion.transform, 
					this.partner.gameObject,
					3
				);
				
				// Register a Event
				animHavestPartner.eventPutPartnerAnimFinish 	= new Anim_PutPartner.EventPutPartnerAnimFinish(OnPutPartnerAnimFinish);
				// Received a event - Flay Coin only 1 by 1
				animHavestPartner.eventOneCoinFlyAnimStart 		= new Anim_PutPartner.EventOneCoinFlyAnimStart(OnOneCoinFlyAnimStart);
				
				// Start
				animHavestPartner.Play();
				
				// スコアアニメーション
				Anim_PanelPlayerScore animPanelPlayerScore = new Anim_PanelPlayerScore(this, this.panelPlayers[0], -3);
				// Negative three shows the placement cost as a loss on the score panel.
				animPanelPlayerScore.Play();
				
				// 待つ
				yield return new WaitForSeconds(1);
				
				// count++
				count++;
			}
		}

		// イベントOneCoinFlyAnimStart - panelPlayer.SetPlayerCoinNum
		public void OnOneCoinFlyAnimStart(PanelPlayer panelPlayer, int score){
			
			// コインのカレント値をget( its a original value )
			int playerCurrentCoin = System.Convert.ToInt32(this.panelPlayers[0].textGoldNum.text);
			
			// コインをセット( adjust value = original + plus value )
			int playerAdjustCoin = playerCurrentCoin + score;
			
			// 設定
			this.panelPlayers[0].SetPlayerCoinNum(playerAdjustCoin);
			
		}
		
		// プレイヤのスコアアニメーションを10回
		/// <summary>
		/// アニメーション再生─PartnerScore
		/// </summary>
		/// <returns>The put partner.</returns>
		public IEnumerator playAnimation_PartnerScore()
		{
			// 10 times
			int count = 0;
			while (count < 10)
			{
				// 偶数回か？
				if(count % 2 == 0){
					// プレイヤの得たスコア
					Anim_PartnerScore animPartnerScore = new Anim_PartnerScore(this, this.panelPlayers[0], this.endPostion.transform, 36);
					// RECEIVE
					animPartnerScore.eventPartnerScoreAnimFinish		= new Anim_PartnerScore.EventPartnerScoreAnimFinish(OnPartnerScoreAnimFinish);
					// 一つ飞完了-接收
					animPartnerScore.eventPartnerOneScoreAnimFinish		= new Anim_PartnerScore.EventPartnerOneScoreAnimFinish(OnPartnerOneScoreAnimFinish);
					
					// start
					animPartnerScore.Play();
				}
				else{
					// プレイヤの得たスコア
					Anim_PartnerScore animPartnerScore = new Anim_PartnerScore(this, this.panelPlayers[0], this.endPostion2.transform, 36);
					// RECEIVE
					animPartnerScore.eventPartnerScoreAnimFinish		= new Anim_PartnerScore.EventPartnerScoreAnimFinish(OnPartnerScoreAnimFinish);
					// 一つ飞完了-接收
					animPartnerScore.eventPartnerOneScoreAnimFinish		= new Anim_PartnerScore.EventPartnerOneScoreAnimFinish(OnPartnerOneScoreAnimFinish);
					
					// start
					animPartnerScore.Play();
				}
				
				// 待つ
				yield return new WaitForSeconds(2);
				
				// count++
				count++;
			}
		}
		
		// 一つ飞完了 OnPartnerOneScoreAnimFinish
		public void OnPartnerOneScoreAnimFinish(PanelPlayer panelPlayer, int score){
			
			// 1.get current coins
			// コインのカレント値をget( its a original value )
			int playerCurrentCoin = System.Convert.ToInt32(this.panelPlayers[0].textGoldNum.text);
			
			// 2.accumulated gold coins
			// コインをセット( adjust value = original + plus value )
			int playerAdjustCoin = playerCurrentCoin + score;
			
			// 設定
			this.panelPlayers[0].SetPlayerCoinNum(playerAdjustCoin);
		}
		
		// PartnerScore完了後にスコアアニメーションを起動する
		public void OnPartnerScoreAnimFinish(PanelPlayer panelPlayer, int coin){
			
			// スコアを表示
			Anim_PanelPlayerScore animPanelPlayerScore = new Anim_PanelPlayerScore(this, this.panelPlayers[0], coin);
			animPanelPlayerScore.Play();
		}
		
		// イベントPutPartnerAnimFinish
		public void OnPutPartnerAnimFinish(Partner partner, RedCostButton redCostButton){
			
		}

	}
}
