/*
 * Offline player-count choice. It shows the seat objects for the chosen count under the
 * controller's player root, hides this dialog and starts the game.
 */
using UnityEngine;

/*
	标题：    Uno_ChoosePlayerNumDlg.cs
	功能：    单机模式，选择玩家数量
*/

public class Uno_ChoosePlayerNumDlg : MonoBehaviour
{
	public void OnClick_Choose(int num)
	{
		SetPlayersVisible(num);
		gameObject.SetActive(false);
        Uno_GameController.Instance().StartGame();
	}

    public void SetPlayersVisible(int num)
    {
        // 0 底  (4) 正上 (1) 右上 (5) 左上
        // 依次是 默认3人
        int[] state = new int[6] { 1, 0, 1, 0, 1, 0 };
        switch(num)
        {
            case 4:
            {
                state[3] = 1;
                break;
            }
            case 5:
            {
                state[1] = 1;
                state[5] = 1;
                break;
            }
            case 6:
            {
                state[1] = 1;
                state[3] = 1;
                state[5] = 1;
                break;
            }
        }
        // The root needs at least six children, because all six are toggled.
        Transform trans = Uno_GameController.Instance().GetPlayerRoot();
        for(int i = 0; i < state.Length; i++)
        {
            trans.GetChild(i).gameObject.SetActive(state[i] == 1);
        }
    }
}
