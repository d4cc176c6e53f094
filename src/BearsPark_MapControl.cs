/*
 * A map tile on a player's board. Awake collects its cell controls from the hierarchy. The tile
 * forwards drags, side choices and sure or cancel clicks to Action callbacks that the game control
 * sets, and ShowHelpLight toggles those buttons together with a pulsing highlight.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class BearsPark_MapControl : AlvaraBaseControl
{
    [HideInInspector]
    public List<BearsPark_MapPiceControl> piceControls = new List<BearsPark_MapPiceControl>();
    [HideInInspector]
    public int playerSeat;
    [HideInInspector]
    public BearsPark_MapBean bean;

    public SpriteRenderer theSpriteRender;
    public GameObject btn_Sure, btn_Cancel;
    
    
    public List<SpriteRenderer> theResoucesSpriteRender;
    public Action<int, Vector3> dragCallBack;
    public List<GameObject> chooseSides;
    public Action<BearsPark_MapControl, int> chooseCallback;

    public Action sureCallBack;
    public Action cancelCallBack;
    public void Btn_ChooseSide_Click(int direction)
    {
        if (chooseCallback!=null)
        {
            chooseCallback(this, direction);
        }
    }

    private void Awake()
    {
        // Cells are taken in hierarchy order from the grandchild transform, and callers pair them
        // with bean data by that index.
        for (int i = 0, icount = transform.GetChild(0).GetChild(0).childCount; i < icount; i++)
        {
            piceControls.Add(transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<BearsPark_MapPiceControl>());
        }
    }

    /// <summary>
    /// Drag deltas are reported together with playerSeat, which the creator sets.
    /// </summary>
    public override void Touch_Drag3D(Vector3 pDelta)
    {
        base.Touch_Drag3D(pDelta);
        if (dragCallBack != null)
        {
            dragCallBack(playerSeat, pDelta);
        }
    }

    public void Btn_Sure_Click()
    {
        if (sureCallBack!=null)
        {
            sureCallBack();
        }
    }

    public void Btn_Cancel_Click()
    {
        if (cancelCallBack!=null)
        {
            cancelCallBack();
        }
    }

    private Tweener tweener;
    /// <summary>
    /// Lighting starts one endless yellow yoyo tween on the sprite colour, and repeated calls reuse
    /// it. Unlighting kills the tween and resets the colour to white.
    /// </summary>
    public void ShowHelpLight(bool toLight)
    {
        if (toLight)
        {
            btn_Sure.SetActive(true);
            btn_Cancel.SetActive(true);
            if (tweener == null)
            {
                tweener = theSpriteRender.DOColor(new Color(1, 1, 0, 0.3f), 0.5f).SetEase(Ease.Linear)
                    .SetLoops(-1, LoopType.Yoyo);
            }
        }
        else
        {
            btn_Sure.SetActive(false);
            btn_Cancel.SetActive(false);
            if (tweener != null)
            {
                tweener.Kill(false);
                tweener = null;
                theSpriteRender.color = Color.white;
            }
        }
    }
}
