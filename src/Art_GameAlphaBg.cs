/*
 * Finds and caches the backdrop named GameAlphaBg under the scene's Canvas and switches it on or
 * off for dialogs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Art_GameAlphaBg : MonoBehaviour {

	static Art_GameAlphaBg instance;

	public static Art_GameAlphaBg Instance()
	{
		if(instance == null) 
		{
			var obj = GameObject.Find("Canvas");
			// Without a Canvas the cache stays null, so the next call searches again.
			if (obj != null)
				instance = obj.transform.Find("GameAlphaBg").GetComponent<Art_GameAlphaBg>();
		}
		return instance;
	}
	
	public void SetActive (bool isShow)
	{
		this.gameObject.SetActive(isShow);
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
	}

	public void Dismiss()
	{
		this.gameObject.SetActive(false);
	}
}
