using UnityEngine;
using UnityEngine.UI;

// 玩家操作提示面板(例如:商贾 某玩家 正在执行动作)
public class Cita_PanelPlayerAcitonHint : MonoBehaviour
{
	public void ShowAction(string heroName, string playerName, string actionStr)
	{
		Text text = this.transform.Find("Text").GetComponent<Text>();
		text.gameObject.SetActive(true);

		if (playerName != null && actionStr != null)
		{
			// The hero name is tinted and the player's name follows it.
			text.text = string.Format("<color=#09FFFFFF>{0}</color> {1} {2}", heroName, playerName, actionStr);
		}

		this.gameObject.SetActive(true);
	}

	public void Dismiss()
	{
		this.gameObject.SetActive(false);
	}
}
