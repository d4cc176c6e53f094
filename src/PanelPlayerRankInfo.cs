/*
 * Fills one game-over ranking row from a result record: rank badge, seat-specific ring sprite,
 * gold, nickname and avatar. The row is highlighted when it belongs to the local user.
 */
using UnityEngine;
using UnityEngine.UI;
using Manila;

public class PanelPlayerRankInfo : MonoBehaviour
{

    public Image imageSelected;
    public Sprite[] spriteNum;
    public Sprite[] spriteCircle;

    public void InitData(MNL_GameOverData gameOverData, int num)
    {
        // A null record changes nothing, including visibility.
        if (gameOverData != null)
        {
            // Out-of-range rank or seat indexes keep the prefab's sprite instead of throwing.
            if (num >= 0 && num < spriteNum.Length)
            {
                this.transform.Find("ImageRankNum").GetComponent<Image>().sprite = spriteNum[num];
            }

            if (gameOverData.userid == NetManager.Instance().userData.userid)
            {
                this.imageSelected.gameObject.SetActive(true);
            }else
            {
                this.imageSelected.gameObject.SetActive(false);
            }

            if (gameOverData.seatnum >= 0 && gameOverData.seatnum < spriteCircle.Length)
            {
                this.transform.Find("ImageOutCircle").GetComponent<Image>().sprite = spriteCircle[gameOverData.seatnum];
            }
            this.transform.Find("TextGoldNum").GetComponent<Text>().text = string.Format("{0}", gameOverData.money);
            this.transform.Find("TextNickname").GetComponent<Text>().text = gameOverData.nickname;

            // Child objects are found by name, so renaming ImageRankNum, ImageOutCircle,
            // TextGoldNum, TextNickname or ImageAvatar in the prefab breaks these lookups.
            Image image = this.transform.Find("ImageAvatar").GetComponent<Image>();
            this.GetComponent<AsyncImageDownload>().SetAsyncImage(gameOverData.iconurl, image);

            this.gameObject.SetActive(true);
        }
    }
}
