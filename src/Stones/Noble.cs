/*
 * Passes a click on a noble card to clickCallBack only while clickable is true; it starts false,
 * so its owner must set it first.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Stones
{
	public class Noble : MonoBehaviour, IPointerClickHandler
	{
		public System.Action<Noble> clickCallBack;
        public NobleCardBean bean;
        public bool clickable = false;
        public int index = 0;

		public void OnPointerClick(PointerEventData eventData)
		{
            if(clickable && clickCallBack != null) {
                clickCallBack(this);
            }
		}
	}

}
