/*
 * Handles the social actions of an online game: switching voice mic and speaker, opening the gift
 * and chat dialogs, and playing gift animations between players' head icons.
 * GetAimPisitionFromUserId maps a user id to a head icon position by scanning playerControls, and
 * returns Vector3.zero when there is no match, so the gift methods check for zero before
 * animating. The voice buttons show whatever on/off state the voice controller returns. The
 * partial class also declares shared game state used by other code, such as the board lists, the
 * local seat (-1 for a spectator), the turn seat and the robber position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;


namespace CatanIsland
{
	public partial class GameControl : AlvaraGameControl 
	{
		#region 			GVoice

		/// <summary>
		/// Acts only in online mode and only for a seated player; a spectator gets a toast and the
		/// mic is left as it was.
		/// </summary>
		public void Btn_begSpeak_click()
		{
			if (GameSettingControl.Instance().mode != GameMode.Online) {
				return;
			}
			if (meSeat == -1) {
				ShowToast ("你在旁观，不能发言");
				return;
			}
			if (GVoiceController.Instance().SwitchMic()) {
				btn_speak.GetComponent<Image> ().sprite = sprite_micOn;
			} else {
				btn_speak.GetComponent<Image> ().sprite = sprite_micOff;
			}
		}

		/// <summary>
		/// Unlike the mic button, this runs in any mode and for spectators too.
		/// </summary>
		public void Btn_Listen_Click()
		{
			if (GVoiceController.Instance().SwitchSpeaker()) {
				btn_listen.GetComponent<Image> ().sprite = sprite_voiceOn;
			} else {
				btn_listen.GetComponent<Image> ().sprite = sprite_voiceOff;
			}
		}
		#endregion



		#region 				GiftSystem
		private void ClickPlayer(CatanPlayerControl playerScript)
		{
			if (GameSettingControl.Instance().mode != GameMode.Online) {
				return;
			}
			CommonFunc.ShowGiftDlg ("Root/Canvas", playerScript.playerId);
		}
		/// <summary>
		/// This is a linear search by playerId, and Vector3.zero serves as the not-found result, so
		/// an icon placed exactly at the world origin would be treated as missing.
		/// </summary>
		Vector3 GetAimPisitionFromUserId(int userId){
			if (playerControls != null) {
				foreach (CatanPlayerControl playerControl in playerControls) {
					if (playerControl.playerId == userId) {
						return playerControl.headIconImage.transform.position;
					}
				}
			}
			return Vector3.zero;
		}

		/// <summary>
		/// Does nothing if the gift panel is not in the scene or the target user has no player
		/// control.
		/// </summary>
		public void PlaySendGift(ReceiveGiftData receiveGiftData){
			GameObject giftPanel = GameObject.Find ("Root/Canvas/ImageGift");
			if (giftPanel != null) {
				GiftDlg giftDlg = giftPanel.GetComponent<GiftDlg> ();
				Vector3 targetPosition = GetAimPisitionFromUserId (receiveGiftData.targetuserid);
				if (targetPosition != Vector3.zero) {
					giftDlg.StartCatanSendGiftAnim (targetPosition, receiveGiftData.giftid);
				}
			}
		}

		/// <summary>
		/// If the sender has no player control but the target does, the animation starts from
		/// watchPosition. If the target is not found, nothing plays.
		/// </summary>
		public void PlayCatanGiftAnim(ReceiveGiftData receiveGiftData){
			Vector3 userIconPosition = GetAimPisitionFromUserId (receiveGiftData.userid);
			Vector3 targetIconPosition = GetAimPisitionFromUserId (receiveGiftData.targetuserid);
			if (userIconPosition != Vector3.zero && targetIconPosition != Vector3.zero) {
				GiftAnimUtil.Instance().PlayReceiveGiftAnim(userIconPosition, targetIconPosition, receiveGiftData.giftid);
			}
			if (userIconPosition == Vector3.zero && targetIconPosition != Vector3.zero) {
				GiftAnimUtil.Instance().PlayReceiveGiftAnim(watchPosition.transform.position, targetIconPosition, receiveGiftData.giftid);
			}
		}
		#endregion

		public void OnClick_Chat(){
			CommonFunc.ShowChatDlg (CommonFunc.GetChatParentPathInScene());
		}

		[HideInInspector]
		public List<Transform> Pices = new List<Transform> ();

		[HideInInspector]
		public List<Transform> Nums = new List<Transform> ();
		
		/// <summary>
		/// The buy view indexes this list by seat (playerControls[meSeat]), so list order must
		/// match seat numbers.
		/// </summary>
		[HideInInspector]
		public List<CatanPlayerControl> playerControls = new List<CatanPlayerControl>();
		
		[HideInInspector]
		public List<PiceCoontrol> piceCoontrols = new List<PiceCoontrol>();
		
		[HideInInspector]
		public List<BuildControl> buildControls = new List<BuildControl>();
		
		[HideInInspector]
		public List<RoadControl> roadControls = new List<RoadControl>();
		
		//我的座位号,旁观的话就为-1
		[HideInInspector]
		public int meSeat = -1;
		//轮到谁行动了
		[HideInInspector]
		public int turnSeat = -1;			
		
		private int roadLongestSeat = -1;
		
		[HideInInspector]
		public int RobberPosition = -1;

		
		private int riderSeat = -1;

		private int stepCount = 1;
	}
}
