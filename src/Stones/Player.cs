/*
 * Passes a pointer click on a player's object to clickCallBack with itself; each Player starts
 * with its own new UserActionBean.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Stones
{
	public class Player : MonoBehaviour, IPointerClickHandler
	{
		public Action<Player> clickCallBack;
		public int index = 0; 
		public PlayerBean bean;
		public UserActionBean actionBean = new UserActionBean();

		public void OnPointerClick(PointerEventData eventData)
		{
            if(clickCallBack != null){
                clickCallBack(this);
            }
		}
	}
}
