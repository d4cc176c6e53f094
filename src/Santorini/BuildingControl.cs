/*
 * Forwards a click on a building to clickCallback with the DeskControl it was given; nothing
 * happens when no callback is set.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace Santorini
{
    public class BuildingControl : MonoBehaviour
    {
        public DeskControl deskControl;

        public Action<DeskControl> clickCallback;

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }

        public void ClickBuilding()
        {
            if (clickCallback != null)
            {
                clickCallback.Invoke(deskControl);
            }
        }
    }

}
