using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Stones
{
	/// <summary>
	/// Reports only its index, not itself, so the handler must map the index back to a box.
	/// </summary>
	public class StoneBox : MonoBehaviour, IPointerClickHandler
	{
        public System.Action<int> clickCallBack;
        public int index;
		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		public void OnPointerClick(PointerEventData eventData)
		{
            // Without a callback the tap is ignored.
            if(clickCallBack != null){
                clickCallBack(index);
            }
		}
	}

}
