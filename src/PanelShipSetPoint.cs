/*
 * Lets the player spread starting points over three ships and submits them, locally in the
 * tutorial or to the server online. Each ship holds 0 to 5 points and the total is capped at 9.
 * Confirm accepts only a total of at least 9, so every submission sums to exactly 9.
 */
using UnityEngine;
using UnityEngine.UI;
using Manila;

public class PanelShipSetPoint : MonoBehaviour
{

    public Text[] textPoint;
    public Image[] shipIcon;
    public Sprite[] spriteShip;

    private int[] point = new int[3];
    private int max = 5;

    public void OnClickInc(int index)
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        // The total cap is checked before the per-ship limit. Example: at 5, 4, 0 the total is 9,
        // so no button can raise any value until one is lowered.
        if (point[0] + point[1] + point[2] >= 9)
            return;

        if (point[index] >= this.max)
            return;

        point[index]++;

        textPoint[index].text = point[index] + "";
    }

    public void OnClickDec(int index)
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

        if (point[index] <= 0)
            return;

        point[index]--;

        textPoint[index].text = point[index] + "";
    }

    public void Confirm()
    {
        AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
        if (MNL_MainGame.mode == RunMode.Tutorial)
        {
            if (point != null && point.Length > 0 && point[0] + point[1] + point[2] >= 9)
            {
                // The field array itself is passed, and the next Show zeroes it.
                MNL_MainGame.Instance().OnRecvSetShipPointComplete(0, point);
                MNL_GameGuide.Instance().OnStepFinish();
                this.Dismiss();
            }
        }
        else
        {
            if (point != null && point.Length > 0 && point[0] + point[1] + point[2] >= 9)
            {
                NetManager.Instance().netSendMsg.manila.Send_SetShipPointComplete(point);
                this.Dismiss();
            }
            else {
                CommonFunc.ShowMessage("请合理分配船只起始位置");
            }
        }
    }

    public void Show(Ship[] ships, int timeout)
    {
        if (ships != null && ships.Length > 0)
        {
            for (int i = 0; i < ships.Length; i++)
            {
                // Icons follow each ship's goods id, and ships must not outnumber the shipIcon
                // entries.
                shipIcon[i].sprite = spriteShip[ships[i].GetGoods().id];
            }
        }
        for (int i = 0; i < point.Length; i++)
        {
            point[i] = 0;
            textPoint[i].text = point[i] + "";
        }
        this.gameObject.SetActive(true);
        if (MNL_MainGame.mode != RunMode.Tutorial)
        {
            // The timeout only runs outside the tutorial, matching Dismiss, which cancels it only
            // there.
            this.Invoke("Dismiss", timeout);
        }
    }

    public void Dismiss()
    {
        this.gameObject.SetActive(false);
        if (MNL_MainGame.mode != RunMode.Tutorial)
        {
            this.CancelInvoke("Dismiss");
        }
    }
}
