/*
 * Holds the state of one clickable build spot: its level, its owning seat (-1 when unowned) and
 * lists of linked pieces, roads and other spots. Clicks are forwarded to whatever callback the
 * owner assigned, and ShowTag starts or stops the highlight tag's pulsing scale.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BuildControl : MonoBehaviour
{
    public int index;
    public ChooseTagControl HightlightTagControl;
    [HideInInspector]
    public int level;
    [HideInInspector]
    public int playerSeat = -1;
    [HideInInspector]
    public int clickType;
    [HideInInspector]
    public List<PiceCoontrol> piceCoontrols = new List<PiceCoontrol>();
    [HideInInspector]
    public List<RoadControl> roadControls = new List<RoadControl>();
    [HideInInspector]
    public List<BuildControl> buildControls = new List<BuildControl>();
    [HideInInspector]
    public Action<BuildControl> clickBuildCallback;
    public void ClickBuild()
    {
        // Does nothing when no callback has been assigned.
        if (clickBuildCallback != null)
            clickBuildCallback(this);
    }

    public void ResetBuildControl()
    {
        level = 0;
        playerSeat = -1;
        // Only the first child is removed, and Destroy runs at the end of the frame, so childCount
        // still counts it until then.
        if (transform.childCount > 0)
            Destroy(transform.GetChild(0).gameObject);

    }

    //显示或隐藏标记，toLight=true点亮标记，toLight=false暗淡标记
    public void ShowTag(bool toLight)
    {//高亮旗子的动作
        if (toLight)
        {
            HightlightTagControl.gameObject.SetActive(true);
            // Level 2 pulses up to 1.3 scale; any other level pulses to 1.1.
            HightlightTagControl.DoTagScale(level == 2 ? 1.3f : 1.1f);
        }
        else
        {
            HightlightTagControl.gameObject.SetActive(false);
            HightlightTagControl.MoveTagScale();
        }
    }

}
