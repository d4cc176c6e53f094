/*
 * Represents a board slot with a number and a resource type that can hold a spawned child object.
 * A tap is reported through clickBuildCallback when one is set, and ShowTag toggles a highlight
 * tag.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PiceCoontrol : MonoBehaviour {

	public int num;

	public int resourceType;
	public List<BuildControl> buildControls = new List<BuildControl>();

	public ChooseTagControl HightlightTagControl;
	public System.Action<PiceCoontrol> clickBuildCallback;

	public void ClickPice()
	{
		if (clickBuildCallback != null)
		{
			clickBuildCallback(this);
		}
	}

	public void ResetPiceControl()
	{
		num = 0;
		if (transform.childCount > 0)
		{
			// Only the first child is destroyed. Destroy takes effect at the end of the frame.
			Destroy(transform.GetChild(0).gameObject);
		}
	}

	public void ShowTag(bool toLight)
	{
		if (toLight)
		{
			HightlightTagControl.gameObject.SetActive(true);
			// Build slots scale the tag to 0.8.
			HightlightTagControl.DoTagScale(0.8f);
		}
		else
		{
			HightlightTagControl.gameObject.SetActive(false);
			HightlightTagControl.MoveTagScale();
		}
	}
}
