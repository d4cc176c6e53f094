/*
 * Shows money icons for an amount in W, with one icon per ten in objectMoney10s and one per unit
 * in objectMoneyXs, and places the transformMoneyX marker beside them.
 */
using UnityEngine;

public class Art_AnimMoneyX : MonoBehaviour {

	public GameObject[] objectMoney10s;
	public GameObject[] objectMoneyXs;
	public Transform transformMoneyX;

	/// <summary>
	/// 传入多少W
	/// </summary>
	/// <param name="num">Number.</param>
	public void Init(int num) {
		// For example, 37 gives num10 3 and numX 7, showing the first three tens and seven units;
		// counts above an array's length simply show every icon.
		int num10 = num / 10;
		int numX = num % 10;
		
		for (int i = 0; i < objectMoney10s.Length; i++) {
			if (i < num10) {
				objectMoney10s[i].SetActive(true);
			}else{
				objectMoney10s[i].SetActive(false);
			}
		}
		for (int i = 0; i < objectMoneyXs.Length; i++) {
			if (i < numX) {
				objectMoneyXs[i].SetActive(true);
			}else{
				objectMoneyXs[i].SetActive(false);
			}
		}

		// For 1 to 5 tens the marker moves under the parent of slot num10, the slot after the last
		// shown ten, so objectMoney10s needs at least num10 + 1 entries. It is hidden for zero,
		// negative amounts or 6 or more tens.
		if (num10 > 0 && num10 < 6) {
				transformMoneyX.gameObject.SetActive (true);
				transformMoneyX.SetParent (objectMoney10s[num10].transform.parent);
				transformMoneyX.localPosition = Vector3.one;
				} else if (num10 == 0 && numX > 0) {
						transformMoneyX.gameObject.SetActive (true);
						transformMoneyX.SetParent (objectMoney10s [0].transform.parent);
						transformMoneyX.localPosition = Vector3.one;
				} else {
						transformMoneyX.gameObject.SetActive(false);
				}
	}
}
