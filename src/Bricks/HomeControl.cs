/*
 * Pins an info element in screen space above a home each frame and passes clicks to an optional
 * callback.
 */
using System;
using UnityEngine;

namespace Bricks
{
		public class HomeControl : AlvaraBaseControl
		{
				public int homeIndex;
				public GameObject homeInfo;
				public Action<HomeControl> clickCallBack;
				public GameObject watchPoint;

				void Update ()
				{
						if (homeInfo != null) {
								Vector3 temp = this.transform.position;
								if (homeIndex == 0) {
										temp.y += 1.2f;
								} else {
										temp.y += 1f;
								}
								// Projects the raised point to screen coordinates, so the element
								// follows camera movement.
								homeInfo.transform.position = MainCamera.WorldToScreenPoint (temp);
						}
				}

				// when player click
				public void Click ()
				{
						if (clickCallBack != null) {
								clickCallBack (this);
						}
				}
		}
}
