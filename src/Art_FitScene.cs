/*
 * Nudges named UI children of the given transform 25 units right, skipping any child that is not
 * found.
 */
using UnityEngine;

public class Art_FitScene : MonoBehaviour
{
		public static void FitiPhoneX (Transform transform)
		{

			Transform tf = transform.Find ("RoomTitile/BtnBcak");//退出按钮
			if (tf != null) {

				RectTransform rtBcak = tf.GetComponent<RectTransform> ();
				// The offset is added to the current position, so calling FitiPhoneX twice moves
				// these elements by 50.
				rtBcak.anchoredPosition = new Vector2 (rtBcak.anchoredPosition.x + 25, rtBcak.anchoredPosition.y);
			}
			Transform tf1 = transform.Find ("PanelPlayerLeftTop");

			if (tf1 != null) {
				RectTransform rt = tf1.GetComponent<RectTransform> ();
				rt.anchoredPosition = new Vector2 (rt.anchoredPosition.x + 25, rt.anchoredPosition.y);
			}
			Transform tf2 = transform.Find ("PanelPlayerLeftDown");
			if (tf2 != null) {

				RectTransform rt = tf2.GetComponent<RectTransform> ();
				rt.anchoredPosition = new Vector2 (rt.anchoredPosition.x + 25, rt.anchoredPosition.y);
			}
			Transform tf3 = transform.Find ("PanelPlayerSelfInfo");
			if (tf3 != null) {
				// This sets the left and bottom offsets outright rather than adding to them, so
				// repeated calls leave this panel where it is.
				tf3.GetComponent<RectTransform>().offsetMin = new Vector2(25,0);
			}
		}


}
