/*
 * Forwards a pointer click on this object to clickCallBack, passing itself; with no callback set,
 * the click does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Stones
{
	public class DeleteStone : MonoBehaviour, IPointerClickHandler
	{
        public System.Action<DeleteStone> clickCallBack;
        public GameObject stone;

		public void OnPointerClick(PointerEventData eventData)
		{
            if(clickCallBack!=null){
                clickCallBack(this);
            }
		}
	}
}
