/*
 * Drives a scene-switch loading screen: StartAnim starts looping decorative tweens for portrait or
 * landscape and, only when the active scene is "Switch", tears down shared managers and begins an
 * async load of SwitchScene.nextSceneName with activation held back. Update then eases the
 * progress bar toward the load progress, moves the dino marker along it, and releases activation
 * once the bar is full. When loading completes, SceneCompleteAction resets network and voice state
 * and runs SwitchScene.completeAction once. CancelGame swaps that action for one that reports an
 * error and returns to "Hall". Update does nothing until StartAnim has created the load operation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using SG;

public class SwitchDlg : MonoBehaviour
{
	[SerializeField]
	Transform cloudLeft;
	[SerializeField]
	Transform cloudRight;
	[SerializeField]
	Transform airShipPurple;
	[SerializeField]
	Transform airShipBlue;
	[SerializeField]
	Transform airShipRed;
	[SerializeField]
	Transform bubble;
	[SerializeField]
	Image progressbar;
	private Transform dino;
	[SerializeField]
	private Text tip;
	private float loadingSpeed = 4f;
	private float targetValue;

	private AsyncOperation operation;

	public void StartAnim()
	{
		// Looked up here rather than serialized, so StartAnim must run before Update moves the
		// marker.
		dino = progressbar.transform.Find("ImageDino");

		if (SwitchScene.IsVertical())
		{
			VerticalAnim();
		}
		else
		{
			HorizontalAnim();
		}

		// Outside the "Switch" scene only the animation runs; no load starts, so operation stays
		// null and the bar never moves.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Switch")
		{
			DestroyImmediate(ResourceManager.Instance.gameObject);
			DestroyImmediate(AudioManager.Instance().gameObject);
			GVoiceController.Instance().ResetCallback();
			NetManager.Instance().netRecvMsg.SetMessageCache (false);
			NetManager.Instance().netRecvMsg.ResetAllRecv ();

			// The static callback is cleared after running so it fires once per switch, not again
			// on a later StartAnim.
			if (SwitchScene.beforeLoadAction != null) 
			{
				SwitchScene.beforeLoadAction ();
				SwitchScene.beforeLoadAction = null;
			}
				
			StartCoroutine(AsyncLoading());
		}
    }

    private void VerticalAnim()
    {
		// Every tween loops forever (-1) in Yoyo mode, so each object drifts to its target and
		// back.
		cloudLeft.DOLocalMoveY(cloudLeft.localPosition.y + 40, 1.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		cloudRight.DOLocalMoveY(cloudRight.localPosition.y - 20, 2.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		airShipPurple.DOLocalMove(new Vector3(-318, 148, 0), 1.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		airShipBlue.DOLocalMove(new Vector3(77, 402, 0), 2.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		airShipRed.DOLocalMove(new Vector3(268, -134, 0), 2.0f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		bubble.DOScale(new Vector3(1.3f, 1.3f, 1), 2.0f).SetLoops(-1, LoopType.Yoyo);

		RefreshTip();
    }

    private void HorizontalAnim()
    {
		cloudLeft.DOLocalMoveY(cloudLeft.localPosition.y + 40, 1.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		cloudRight.DOLocalMoveY(cloudRight.localPosition.y - 20, 2.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		airShipPurple.DOLocalMove(new Vector3(-332, 72, 0), 1.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		airShipBlue.DOLocalMove(new Vector3(75, 316, 0), 2.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		airShipRed.DOLocalMove(new Vector3(258, 33, 0), 2.0f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
		bubble.DOScale(new Vector3(1.3f, 1.3f, 1), 2.0f).SetLoops(-1, LoopType.Yoyo);

		RefreshTip();
	}

	private void RefreshTip()
	{
		LoadingTips tipData = NetManager.Instance().userData.GetGameTipsByGameID(NetManager.Instance().userData.gameid);
		if (tipData == null)
		{
			return;
		}

		// Only when tip data exists is the fill rate halved from 4 to 2, slowing the bar.
		loadingSpeed = 2.0f;

		List<string> tips = tipData.loadingTipsList;
		if (tips.Count > 0)
		{
			int index = Random.Range(0, tips.Count);
			tip.text = string.Format("小提示：{0}", tips[index]);
		}
		else
		{
			tip.text = "";
		}
	}

    private IEnumerator AsyncLoading()
    {
        // Activation is disabled right after the call, so the new scene loads but is not shown
        // until Update allows it.
        operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SwitchScene.nextSceneName);

        // Because activation is held, completed fires only after Update sets allowSceneActivation.
        operation.completed += SceneCompleteAction;

        operation.allowSceneActivation = false;
        yield return operation;
    }

    private void SceneCompleteAction(AsyncOperation oper)
    {
		NetManager.Instance().InitGameNetHandler();

		RoomMemberData roomMember = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
		// A user with no room member entry is put into voice watch mode.
		GVoiceController.Instance().SetWatchMode(roomMember == null);

		if (SwitchScene.completeAction != null)
		{
			SwitchScene.completeAction();
			SwitchScene.completeAction = null;
		}
	}

	public void CancelGame()
	{
		// Takes effect at the next load completion, since SceneCompleteAction consumes and clears
		// completeAction.
		SwitchScene.completeAction = ReturnHallAfterLoadComplete;
	}

	private void ReturnHallAfterLoadComplete()
	{
        CommonFunc.ShowMessage("游戏异常，已终止", 0, () =>
		{
			SceneManager.LoadScene("Hall");
		});

	}

    private void Update()
    {
        if (operation == null)
            return;

        targetValue = operation.progress;

        // With activation disabled Unity stops progress at 0.9, so about 0.9 is treated as fully
        // loaded (1).
        if (Mathf.Abs(targetValue - 0.9f) < 0.01f)
            targetValue = 1;
        if (Mathf.Abs(targetValue - progressbar.fillAmount) > 0.01f)
        {
            // Moves a fraction of the gap each frame; at speed 4 and deltaTime 0.02, fill goes
            // from 0 to 0.08 toward 1.
            progressbar.fillAmount = Mathf.Lerp(progressbar.fillAmount, targetValue, Time.deltaTime * loadingSpeed);

            if (Mathf.Abs(progressbar.fillAmount - targetValue) < 0.01f)
            {
                // Snapping within 0.01 lets the fill reach exactly 1, which the 100% check below
                // needs.
                progressbar.fillAmount = targetValue;
            }
            // Maps fill 0..1 to x -275..275; fill 0.5 puts the marker at 0.
            dino.localPosition = new Vector2(-275 + 550 * progressbar.fillAmount, dino.localPosition.y);
        }

        if ((int)(progressbar.fillAmount * 100) == 100)
        {
            operation.allowSceneActivation = true;
        }
    }
}
