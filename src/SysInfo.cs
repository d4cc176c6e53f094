/*
 * Keeps the current and previous screen orientation in static fields and applies a requested
 * orientation to Screen with matching autorotate flags. SetLastScreenOrientation restores the
 * previous value without changing the autorotate flags.
 */
using UnityEngine;

public class SysInfo
{
	static ScreenOrientation screenOrientation;

	static ScreenOrientation lastScreenOrientation = ScreenOrientation.Portrait;

	public static ScreenOrientation GetScreenOrientation()
	{
		return screenOrientation;
	}

	public static void SetScreenOrientation(ScreenOrientation orientation)
	{
		// AutoRotation permits only LandscapeLeft and Portrait; otherwise only the requested one
		// of these two is allowed, and any other orientation leaves all four flags false.
		if (orientation == ScreenOrientation.AutoRotation)
		{
			Screen.autorotateToLandscapeLeft = true;

			Screen.autorotateToLandscapeRight = false;

			Screen.autorotateToPortrait = true;

			Screen.autorotateToPortraitUpsideDown = false;
		}
		else
		{
			Screen.autorotateToLandscapeLeft = (orientation == ScreenOrientation.LandscapeLeft);

			Screen.autorotateToLandscapeRight = false;

			Screen.autorotateToPortrait = (orientation == ScreenOrientation.Portrait);

			Screen.autorotateToPortraitUpsideDown = false;
		}

		lastScreenOrientation = screenOrientation;

		screenOrientation = orientation;

		Screen.orientation = orientation;
	}

	public static void SetLastScreenOrientation()
	{
		// Skipped when the saved value is Unknown; lastScreenOrientation itself is left unchanged.
		if (lastScreenOrientation != ScreenOrientation.Unknown)
		{
			screenOrientation = lastScreenOrientation;

			Screen.orientation = lastScreenOrientation;
		}
	}
}
