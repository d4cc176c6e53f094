/*
 * Represents a road slot between a left and a right build point, with lists of neighbouring roads
 * on each side. playerSeat is -1 at first and again after a reset. A tap is forwarded to
 * clickRoadCallback when one is set. ShowTag shows the highlight tag and scales it, or hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class RoadControl : MonoBehaviour {

	public int playerSeat = -1;

	//建筑点
	public BuildControl leftBuildControl;
	public BuildControl rightBuildControl;
	public float rotateAngle;

	//道路集合
	public List<RoadControl> leftRoadControls = new List<RoadControl>();
	public List<RoadControl> rightRoadControls = new List<RoadControl>();

	public ChooseTagControl HightlightTagControl;
	public System.Action<RoadControl> clickRoadCallback;
	public void ClickRoad()
	{
		if (clickRoadCallback != null)
		{
			clickRoadCallback(this);
		}
	}

	public void ResetRoadControl()
	{
		playerSeat = -1;

		if (transform.childCount > 0)
		{
			// Destroy removes the first child only at the end of the frame, so childCount does not
			// change until then.
			Destroy(transform.GetChild(0).gameObject);
		}
	}
	
	/// <summary>
	/// Lights the road slot for a seat's free road (the seat's colour is not drawn).
	/// </summary>
	public void ShowColor(int playerSeat, bool toLight)
	{
		ShowTag(toLight);
	}

	public void ShowTag(bool toLight)
	{
		if (toLight)
		{
			HightlightTagControl.gameObject.SetActive(true);
			// Roads scale the tag to 0.9, where build slots use 0.8.
			HightlightTagControl.DoTagScale(0.9f);
		}
		else
		{
			HightlightTagControl.gameObject.SetActive(false);
			HightlightTagControl.MoveTagScale();
		}
	}
}
