/*
 * Reports pointer clicks to its owner through clickCallBack, but only while clickable is set;
 * since clickable starts false, clicks are ignored until the owner enables it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using EventSystems = UnityEngine.EventSystems;

namespace Stones
{
    public class CityCard : MonoBehaviour, EventSystems.IPointerClickHandler
    {
        public Action<CityCard> clickCallBack;
        public CityCardBean bean = null;
        public bool clickable = false;

        public int index = 0;

        public void OnPointerClick(EventSystems.PointerEventData eventData)
        {
            if (clickable && clickCallBack != null)
            {
                clickCallBack(this);
            }
        }

        
    }
}
