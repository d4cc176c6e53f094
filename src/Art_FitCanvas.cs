/*
 * On Awake, keeps the app running unfocused and the screen awake, requests landscape, and scales
 * the canvas by height only.
 */
using UnityEngine;

using UnityEngine.UI;

public class Art_FitCanvas : MonoBehaviour
{
		void Awake ()
		{
			Application.runInBackground = true;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;            
			SysInfo.SetScreenOrientation (ScreenOrientation.Landscape);

			GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
		}
}
