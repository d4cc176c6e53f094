/*
 * Binds one achievement cell of the looping scroll list and handles its claim button.
 * ScrollCellIndex takes a list index and fills texts and icons, using sprites from the
 * AchievementDlg found at Canvas/Achievement. It also remembers the entry's series, and
 * OnClick_Get looks the entry up again by that value before asking the server to award it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour
{
    [SerializeField] private Text achName;
    [SerializeField] private Text content;
    [SerializeField] private Text title;
    [SerializeField] private Text progress;
    [SerializeField] private Image btn;
    [SerializeField] private Image icon;
    [SerializeField] private RectTransform progressBar;

    private int id;

    public void OnClick_Get()
    {
        var achievementItemData = NetManager.Instance().userData.GetAchievementItemDataByid(id);
        // An unknown id or an already awarded entry does nothing. An unfinished entry shows a
        // prompt, and only a finished, unclaimed one sends its achievementid.
        if (achievementItemData == null)
        {
            return;
        }

        if (!achievementItemData.isfinished)
        {
            CommonFunc.ShowMessage("请完成后再来领取");
            return;
        }

        if (achievementItemData.isaward)
        {
            return;
        }
        WebSendMessage.Instance().SendActiveAchievementService(achievementItemData.achievementid);
    }

    private void ScrollCellIndex(int idx)
    {
        var o = GameObject.Find("Canvas/Achievement");
        if (o == null)
        {
            return;
        }
        var list = NetManager.Instance().userData.achievementItemDataList;
        if (idx >= list.Count)
        {
            return;
        }

        var c = o.GetComponent<AchievementDlg>();

        var data = list[idx];
        id = data.series;
        achName.text = data.name;
        content.text = data.description;
        // The reward shown is the first positive value of gold, stone and meili, falling back to
        // the honor text; gold 0 with stone 5 shows the diamond sprite and 5.
        if (data.gold > 0)
        {
            icon.sprite = c.gold;
            title.text = data.gold.ToString();
        }
        else if (data.stone > 0)
        {
            icon.sprite = c.diamond;
            title.text = data.stone.ToString();
        }
        else if (data.meili > 0)
        {
            icon.sprite = c.meili;
            title.text = data.meili.ToString();
        }
        else
        {
            icon.sprite = c.honor;
            title.text = data.honor;
        }

        if (data.isfinished)
        {
            if (data.isaward)
            {
                btn.sprite = c.drawn;
            }
            else
            {
                btn.sprite = c.undraw;
            }
        }
        else
        {
            btn.sprite = c.undone;
        }

        progress.text = string.Format("{0}/{1}", data.nownum, data.asknum);
        var width = 0f;
        // Multiplying by 1f avoids integer division. An asknum of 0 leaves the bar at its 50
        // minimum, and 3 of 4 gives 50 + 246*0.75 = 234.5, capped at 296.
        if (data.asknum > 0)
        {
            width = 1f * data.nownum / data.asknum;
        }

        if (width > 1f)
        {
            width = 1f;
        }
        progressBar.sizeDelta = new Vector2(50 + 246*width, progressBar.sizeDelta.y);
    }
}
