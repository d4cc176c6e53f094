/*
 * Drives a two-sided card that flips by turning its front and back faces about the Y axis with
 * DOTween, and relays click, drag and drag-release input to assigned callbacks. Init sets the
 * faces from state, and StartBack or StartFront run a coroutine that turns the shown face edge-on,
 * waits mTime, then turns the other face flat. isActive blocks a second flip while one is running,
 * and state is read only by Init, so flips do not change it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;


public class StockpileCardManager : AlvaraBaseControl {
    public enum CardState{
        
        Front = 0,
        Back,
    }
    public GameObject mFront;
    public GameObject mBack;
    public float mTime = 0.3f;
    public CardState state = CardState.Front;
    bool isActive = false;

	public Stockpile_CardBean cardBean;

    public bool isStartCard = false; //是否是起始卡牌
    void Start()
    {
        Init();
    }
    
    public void Init()
    {
        // A face at 90 degrees on Y is edge-on and so hidden; the face at zero is the one shown.
        if(state == CardState.Front)
        {
            mFront.transform.eulerAngles = Vector3.zero;
            mBack.transform.eulerAngles = new Vector3(0,90,0);
        }
        else
        {
            mFront.transform.eulerAngles = new Vector3(0,90,0);
            mBack.transform.eulerAngles = Vector3.zero;
        }
    }

    public void StartBack()
    {
        // A request made while a flip coroutine runs is ignored, so two flips never tween the same
        // faces at once.
        if(isActive)
        {
            return ;
        }
        StartCoroutine(ToBack());
    }

    public void StartFront()
    {
        if(isActive)
        {
            return ;
        }
        StartCoroutine(ToFront());
    }

	public Action<StockpileCardManager> callback_click;


	public override void Touch_Click (BaseEventData eventData)
	{
		base.Touch_Click (eventData);
		if (callback_click != null) {
			callback_click (this);
		}
	}

	public Action<Vector3, StockpileCardManager> dragCallBack;

	public override void Touch_Drag3D (Vector3 pDelta)
	{
		base.Touch_Drag3D (pDelta);
		if (dragCallBack != null) {
			dragCallBack (pDelta,this);
		}
	}

	public Action<StockpileCardManager> touchUpCallBack;

	public override void Touch_Up_Bind (BaseEventData eventData)
	{
		base.Touch_Up_Bind (eventData);
		// Only a release while the inherited hasDrag flag is set reaches touchUpCallBack; other
		// releases call nothing here.
		if (hasDrag) {
			if (touchUpCallBack != null) {
				touchUpCallBack (this);
			}
		}
	}

    IEnumerator ToBack()
    {
        isActive = true;
        mFront.transform.DORotate(new Vector3(0,90,0), mTime); 
        // Counts mTime down by frame time so the second face starts only after the first tween's
        // duration; with mTime 0.3 at 60 fps that is about 18 frames.
        for(float i = mTime ; i >= 0 ; i -= Time.deltaTime)
        {
            yield return 0;
        }
        mBack.transform.DORotate(new Vector3(0,0,0), mTime);
        // The flag clears as soon as the second tween starts, so a new flip can begin while that
        // tween is still turning.
        isActive = false;
    }

    IEnumerator ToFront()
    {
        isActive = true;
        mBack.transform.DORotate(new Vector3(0,90,0), mTime);
        for(float i = mTime ; i >= 0 ; i -= Time.deltaTime)
        {
            yield return 0;
        }
        mFront.transform.DORotate(new Vector3(0,0,0), mTime);
        isActive = false;
    }
}
