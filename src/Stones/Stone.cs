/*
 * Passes a pointer click on a stone to clickCallBack with itself; choosed and index_choose are
 * only stored here, for other code to read and set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Stones
{
	public class Stone : MonoBehaviour, IPointerClickHandler
	{
		public System.Action<Stone> clickCallBack;
        public int index;
        public bool choosed = false;
        public int index_choose;

		public void OnPointerClick(PointerEventData eventData)
		{
            if(clickCallBack != null){
                clickCallBack(this);
            }

		}
	}
}
