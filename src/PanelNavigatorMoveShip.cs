/*
 * Lets a navigator move ships forward or back, then sends the moves. Show calls Init, which hides
 * the controls for ships already in port, shows current positions, zeroes the three moves, and
 * sets the step limits and job id from type. The buttons change point within those limits, and
 * Confirm sends the job id with the moves.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

using Manila;

public class PanelNavigatorMoveShip : MonoBehaviour {
	public const int TYPE_NAVIGATOR_SMALL = 1;
	public const int TYPE_NAVIGATOR_BIG = 2;
	public Text[] textPoint;	//前进/后退点数
	public Text[] textCurrentPoint;	//当前位置
	public GameObject[] objectTextArrivePort;
	public GameObject[] objectPoint;	//当前点标
	public Image iamgeTitle;
	public Image[] shipIcon;
	public Sprite[] spriteTitle;
	public Sprite[] spriteShip;
	public Text TextHint;

	/// <summary>
	/// Holds a signed move per ship. The sum of absolute values may not pass totalPoint, so the
	/// steps can be split across ships.
	/// </summary>
	private int[] point = new int[3];
	private int position;
	/// <summary>
	/// These defaults match the big navigator until Init sets them.
	/// </summary>
	private int max = 2;
	private int min = -2;
	private int totalPoint = 2;

	public void OnClickInc(int index) {
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

		// A move at zero or above is blocked at the limit, but a negative value can always step
		// back toward zero, since that lowers the total. With totalPoint 2 and moves {2,0,0},
		// raising ship 1 is refused, while lowering ship 0 to 1 is accepted.
		if(point[index] >= max || Mathf.Abs(point[0])+Mathf.Abs(point[1])+Mathf.Abs(point[2]) >= totalPoint) {
			if (point [index] >= 0) {
				CommonFunc.ShowMessage (string.Format ("不能超过{0}步",max), 0, null);
				return;
			}
		} 

		point [index] ++;
		textPoint[index].text = point [index] + "";
	}

	public void OnClickDec(int index) {
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
		// This mirrors OnClickInc: a move at zero or below stops at min or when the total is used
		// up, while a positive move can always step down.
		if(point[index] <= min || Mathf.Abs(point[0])+Mathf.Abs(point[1])+Mathf.Abs(point[2]) >= totalPoint) {
			if (point [index] <= 0) {
				CommonFunc.ShowMessage (string.Format ("不能超过{0}步",max), 0, null);
				return;
			}
		} 

		point [index] --;
		textPoint[index].text = point [index] + "";
	}

	public void Confirm() { 
		AudioManager_Manila.Instance.PlayExfSound (MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

		NetManager.Instance().netSendMsg.manila.Send_NavigatorMoveShipComplete (position, point);
		Dismiss ();
	}

	public void Show(Ship[] ships, int[] currentPoint, int type, int timeout) {
		Init (ships, currentPoint, type);
		gameObject.SetActive (true);

		Invoke ("Dismiss", (float)timeout);
	}

	public void Dismiss() {
		gameObject.SetActive (false);
		CancelInvoke ("Dismiss");
	}
		
	private void Init(Ship[] ships, int[] currentPoint, int type) {
		if (ships != null && ships.Length > 0) {
			for (int i = 0; i < ships.Length; i++) {
				SetPointVisible (i, !ships[i].isShipArrivedPort());

				shipIcon[i].sprite = spriteShip[ships[i].GetGoods().id];
			}
		}

		if (currentPoint != null && currentPoint.Length > 0) {
			for (int i = 0; i < currentPoint.Length; i++) {
				textCurrentPoint[i].text = currentPoint[i] + "";
			}
		}

		for (int i = 0; i < point.Length; i++) {
			point[i] = 0;
			textPoint[i].text = point[i] + "";
		}

		// A type other than the two constants keeps the limits, title, hint and position from the
		// previous Init.
		switch (type) {
		case TYPE_NAVIGATOR_SMALL:
			max = 1;
			totalPoint = 1;
			min = -1;
			iamgeTitle.sprite = spriteTitle[0];
			TextHint.text = "请选择一支船只将其推进或后退一步";
			position = MNL_Job.ID_NAVIGATOR_SMALL;

			break;

		case TYPE_NAVIGATOR_BIG:
			max = 2;
			min = -2;
			totalPoint = 2;
			iamgeTitle.sprite = spriteTitle[1];
			TextHint.text = "请选择一支船只将其推进或后退两步";
			position = MNL_Job.ID_NAVIGATOR_BIG;

			break;
		}
	}

	private void SetPointVisible(int index, bool visible) {
		objectTextArrivePort [index].SetActive (!visible);

		objectPoint [index].SetActive (visible);
		textCurrentPoint [index].gameObject.SetActive (visible);
	}
}
