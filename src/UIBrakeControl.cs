using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Clickable marker; reports its color value to whoever set clickCallBack.
/// </summary>
public class UIBrakeControl : MonoBehaviour, IPointerClickHandler {
    public Action<int> clickCallBack;
    public int color;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Clicks before clickCallBack is set are ignored.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if (clickCallBack != null)
            clickCallBack(color);
    }
}
