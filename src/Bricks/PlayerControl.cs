/*
 * Pins a nickname label in screen space above the player each frame, forwards clicks to an
 * optional callback with this player, and resets the per-turn action data on request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
		public class PlayerControl : AlvaraBaseControl
		{
				public bool isNextStart;
				public bool isJustGetNextStartFlag;
				public int addScore;
				public PlayerBean playerBean = new PlayerBean ();
				public UserActionBean actionBean = new UserActionBean ();
				public Vector3 position_Idle;
				public Quaternion rotate_Idle;
				public Transform transform_Aim;
				public Animator animator;
				public GameObject nickName;
				public Action<PlayerControl> clickCallBack;

				void Start ()
				{
						// Stores the rotation held at scene start as the idle rotation.
						rotate_Idle = this.transform.rotation;
				}

				void Update ()
				{
						if (nickName != null) {
								Vector3 temp = this.transform.position;
								temp.y += 0.8f;
								Vector3 W2S = MainCamera.WorldToScreenPoint (temp);
								nickName.transform.position = W2S;
						}
				}

				void OnDestroy ()
				{
						animator.StopPlayback ();
				}

				// when player click
				public void ClickPlayer ()
				{
						if (clickCallBack != null) {
								clickCallBack (this);
						}
				}

				/// <summary>
				/// Swaps in new empty lists instead of clearing the old ones, so code still holding
				/// the old lists keeps their contents.
				/// </summary>
				public void ResetActionBean ()
				{
						isJustGetNextStartFlag = false;

						actionBean.dish = null;
						actionBean.dishBrakes = new List<GameObject> ();
						actionBean.dishBrakeBeans = new List<BrakeBean> ();

						actionBean.brakeColor = -1;
						actionBean.brakes_put = new List<GameObject> ();
						actionBean.putLine = -1;
				}
		}
}
