/*
 * A clickable spot where the player places a partner piece for a coin cost. Outside tutorial mode,
 * a click hooks Callback into the pay-coin panel and shows the cost, unless a partner is already
 * on this spot. When the player confirms and has enough coins, Callback sends the placement to the
 * server. Otherwise it offers a stock mortgage, or reports that no action is possible. Before that
 * check, Callback registers StockLoanComplete, which sends the same placement message after a loan
 * of the put-partner type. Init must run before the first click, because both handlers use the
 * panels it stores.
 */
using UnityEngine;
using LitJson; 

namespace Manila{
public class RedCostButton : MonoBehaviour {

		// chk1: 行くかどうか
		private PanelPayCoinHint panelPayCoinHint;
		
		// chk2: チェックメッセージクラス
		private PanelUnableActionHintMessage panelUnableActionHintMessage;
		
		// chk2: メッセージクラス
		private PanelMortgageHintMessage panelHintMessage;
		
		// 各ボタンのIDを定義
		public const int ID_NAVIGATOR_SMALL = 0;
		public const int ID_NAVIGATOR_BIG = 1;
		public const int ID_PIRATE1 = 2;
		public const int ID_PIRATE2 = 3;
		public const int ID_SEA_PORT_A = 4;
		public const int ID_SEA_PORT_B = 5;
		public const int ID_SEA_PORT_C = 6;
		public const int ID_WRECK_A = 7;
		public const int ID_WRECK_B = 8;
		public const int ID_WRECK_C = 9;
		public const int ID_INSURANCE = 10;
		public const int ID_NUTMEG_1 = 11;
		public const int ID_NUTMEG_2 = 12;
		public const int ID_NUTMEG_3 = 13;
		public const int ID_SILK_1 = 14;
		public const int ID_SILK_2 = 15;
		public const int ID_SILK_3 = 16;
		public const int ID_GINSENG_1 = 17;
		public const int ID_GINSENG_2 = 18;
		public const int ID_GINSENG_3 = 19;
		public const int ID_JADE_1 = 20;
		public const int ID_JADE_2 = 21;
		public const int ID_JADE_3 = 22;
		public const int ID_JADE_4 = 23;



		
		// 各ボタンのID
		public int ID; 
		// コスト
		public int cost;
		// get cost
		public int coinnum;
		
		// パートナー駒
		private Partner partner;
		
		// すでにパートナー駒を置いているか
		private bool hasPartnerStayOn;

		// リセット
		public void ResetRedCostButton(){
			// Turns off the collider so clicks stop reaching this button, then clears the placed
			// flag. The stored partner reference is kept.
			SetLayPartnerEnable(false);
			hasPartnerStayOn = false;
		}
		
		public void Init(PanelPayCoinHint panelPayCoinHint, PanelMortgageHintMessage panelHintMessage, PanelUnableActionHintMessage panelUnableActionHintMessage){
			this.panelPayCoinHint = panelPayCoinHint;
			this.panelHintMessage = panelHintMessage;
			this.panelUnableActionHintMessage = panelUnableActionHintMessage;
		}

		// マウスクリック
		void OnMouseUpAsButton(){
			
			// SE再生
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			
			// case1. チュートリアルモード->何も出来ない
			if(MNL_MainGame.mode == RunMode.Tutorial) {
				// The click sound has already played above, so in tutorial mode a click gives
				// audio feedback but takes no action.
				return;
			}
			
			// case2. その他
			else {
				
				// chk: 行くかどうか（コールバック）
				panelPayCoinHint.evetConfirmCancel = new PanelPayCoinHint.EventConfirmCancel(Callback);
				
				// まだ、パートナー駒を置いていない場合のみ
				if(!hasPartnerStayOn){
					
					// "xx金币"と表示し、ok or cancel
					panelPayCoinHint.Show(ID, cost+"金币");
					
				}else{
					
					// 重複して置けません。
					CommonFunc.ShowMessage("不能重复放置", 0.0f);
					
				}
				
				
				
			}
		}
		
		// コールバック
		public void Callback(bool flag){
			
			// case 1. OKなら
			if(flag){
				
				// 事後処理
				MNL_MainGame.eventStockLoanComplete = new MNL_MainGame.EventStockLoanComplete(StockLoanComplete);
				
				// FROM 乗客
				MNL_MainGame.temp_loan_type = 3;
				
				// chk. コインが十分あるかチェック
				if(MNL_MainGame.GetPlayer().CompareCoin(cost)){
					
					// 通信
					NetManager.Instance().netSendMsg.manila.Send_PutPartnerComplete(ID, cost, false);
				}else{
					
					// 抵当を行いますか？
					if(MNL_MainGame.GetPlayer().CompareLoanStock(cost)){
						// Returns without sending. Once the mortgage finishes, the
						// StockLoanComplete handler registered earlier in this method is the path
						// that sends the placement.
						panelHintMessage.Show(StockLoan.LOAN_TYPE_PUTPARTNER);
						return;
					}else{
						// 金币が足りません。
						panelUnableActionHintMessage.Show(StockLoan.LOAN_TYPE_PUTPARTNER);
					}
					
				}
				
				
			}
			
		}

		// パートナー駒置き場を使用可能である場合
		public void SetLayPartnerEnable(bool enable){
			
			// CircleColliderを使用可能にする
			if(enable){
				
				// 拿到Collider组件
				CircleCollider2D colider = this.gameObject.GetComponent<CircleCollider2D>();
				
				// A button without a CircleCollider2D is left unchanged instead of raising an
				// error.
				if(colider != null){
					// 可用
					colider.enabled = true;
				}
				
			}else{
				
				// 拿到Collider组件
				CircleCollider2D colider = this.gameObject.GetComponent<CircleCollider2D>();
				if(colider != null){
					// 不可用
					colider.enabled = false;
				}
				
			}
		}

		// パートナー駒を置いた（あるいは失敗したら）、パートナー駒「とき」にフラグを解除する
		public void RestPutFlag(){
			// Clears only the flag. Unlike SetPartnerStayOn(false), this keeps the stored partner.
			this.hasPartnerStayOn = false;
		}

		// パートナー駒を置いているか
		public void SetPartnerStayOn(Partner partner, bool hasPartnerStayOn){
			
			// case 1. 置いている（置いていた）
			if(hasPartnerStayOn){
				
				// 置いてある駒を設定する
				this.partner = partner;
				// 置いてあるフラグをたてる
				this.hasPartnerStayOn = true;
				
				
			}else{
				
				// 置いてある駒をnullにする
				this.partner = null;
				// 置いてあるフラグをOFFする
				this.hasPartnerStayOn = false;
			}
			
		}

		// パートナー駒を置いているか
		public bool HasPartnerStayOn(){
			return hasPartnerStayOn;
		}

		// TRACE:
		// LOAN_TYPE_BIDDIRECTOR = 1;
		// LOAN_TYPE_BUYSTOCK = 2;
		// LOAN_TYPE_PUTPARTNER = 3;
		private void StockLoanComplete(int type){
			
			// Only loan type 3 sends a message. Each confirmed Callback overwrites the static
			// handler, so the button confirmed most recently is the one that reports.
			if(StockLoan.LOAN_TYPE_PUTPARTNER == type) {
				
				// 通信
				NetManager.Instance().netSendMsg.manila.Send_PutPartnerComplete(ID, cost, false);
				
			}
		}

		// パートナー駒を取得（まだないなら用意する）
		public Partner GeneratePartner(){
			
			// 最初にGenerate時のみ、空いているPARTNERを取得
			if(partner == null){
				// Fetched once per button by its ID and then cached. Later calls return the same
				// partner until SetPartnerStayOn(false) clears it.
				partner = MNL_MainGame.GetPlayer().GetFreePartner(ID);
			}
			
			return partner;
		}
		
		// Get Partner
		public Partner GetPartner(){
			// Unlike GeneratePartner, this never fetches a partner, so it returns null until one
			// is generated or set.
			return partner;
		}
		
		
		// Get coinnum
		public int GetCoinnum(){
			return coinnum;
		}



	}
}
