/*
 * Animates a gold amount flying between two screen points, then shows a rising "W" amount label.
 * PlayMoneyAnimStart runs the flight coroutine on the given behaviour. Amounts above 60 use the
 * pocket prefab; smaller ones use the stacked-coin prefab set up by Art_AnimMoneyX.Init. After the
 * flight, or at once when both points match, the finish step plays a gain or loss sound and spawns
 * the label. Art_AnimManager.PlayAnimFinished is called when the label's tween ends.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class Art_AnimMoneyFly {

	/// <summary>
	/// 金币动画
	/// </summary>
	/// <param name="startPosition">Start position.</param>
	/// <param name="endPosition">End position.</param>
	/// <param name="goldNum">Gold number.</param>
	public void PlayMoneyAnimStart(Vector3 startPosition, Vector3 endPosition, int goldNum, MonoBehaviour behaviour) {
		if (null == behaviour)
						return;
		behaviour.StartCoroutine (PlayGoldFlyAnim (startPosition, endPosition,  goldNum));
	}

	private IEnumerator PlayGoldFlyAnim(Vector3 startPosition, Vector3 endPosition, int goldNum) {
		
		// Compares components exactly rather than with Vector3's approximate ==; equal points skip
		// the flight entirely.
		if (startPosition.x == endPosition.x && startPosition.y == endPosition.y && startPosition.z == endPosition.z) {
			AnimGoldFlyFinisehd(goldNum,endPosition);
		} else {
	
			Canvas canvas=GameObject.Find("Canvas").GetComponent<Canvas>();;
			GameObject gold;
			// Zero and negative amounts also take the stacked-coin branch.
			if(goldNum>60)
			{
				gold = GameObject.Instantiate (Art_Game.Instance ().resourceRoot.prefab_Anim_Money_Pocket);
			}else{
				gold = GameObject.Instantiate (Art_Game.Instance ().resourceRoot.prefab_Anim_Money_X);
				gold.GetComponent<Art_AnimMoneyX>().Init(goldNum);
			}
			gold.transform.SetParent(GameObject.Find("Canvas").transform);
			gold.transform.position = startPosition;
			gold.transform.localScale *= canvas.scaleFactor;

			// The jump target equals the start, so the coin hops in place, 30 × scaleFactor high,
			// for 1 s and then moves for 2 s. The 3.3 s wait leaves 0.3 s after the 3 s sequence
			// before the coin is destroyed.
			Vector3 positionMiddle = new Vector3 (startPosition.x , startPosition.y, startPosition.z );

			Tween jump = gold.transform.DOJump(positionMiddle, 30*canvas.scaleFactor, 1, 1f);
			
			Tween move = gold.transform.DOMove(endPosition, 2f);
			
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(jump);
			mySequence.Append(move);
			yield return new WaitForSeconds (3.3f);
			GameObject.Destroy(gold);
			AnimGoldFlyFinisehd(goldNum,endPosition);
		}
		yield return null;
		
	}
		
	private void AnimGoldFlyFinisehd(int goldNum,Vector3 endPosition)
	{
		// Zero counts as a loss: it plays the lost sound and shows "0W" without a plus sign.
		if(goldNum>0){
			Art_AudioManager.Instance.PlayAnimSound("Sound_Gold_Get");
		}else{
			Art_AudioManager.Instance.PlayAnimSound("Sound_Gold_Losed");
		}
		GameObject goldnum=GameObject.Instantiate(Art_Game.Instance().resourceRoot.prefab_GoldNum);
		Transform canvas=GameObject.Find("Canvas").transform;
		goldnum.transform.localScale=new Vector3(goldnum.transform.localScale.x*canvas.localScale.x,goldnum.transform.localScale.y*canvas.localScale.y,goldnum.transform.localScale.z*canvas.localScale.z);
		goldnum.transform.position=endPosition;
		goldnum.transform.SetParent(canvas);

		Text num=goldnum.transform.Find("TextGoldNum").GetComponent<Text>();

		if (goldNum > 0)
						num.text = string.Format ("+{0}W", goldNum);
				else
						num.text = string.Format ("{0}W", goldNum);

		// The rise of 100 units is scaled by the canvas y scale so it looks the same at any canvas
		// size.
		goldnum.transform.DOMove(new Vector3(endPosition.x,endPosition.y+100*canvas.localScale.y,endPosition.z),3.0f).OnComplete(()=>{
			GameObject.Destroy(goldnum);
			Art_AnimManager.Instance.PlayAnimFinished();
				});

	}
}
