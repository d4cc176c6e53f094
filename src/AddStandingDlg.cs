/*
 * Builds a standing-change panel from a Resources prefab under the given parent and shows one of
 * its two child groups. A win shows the Double group with the change doubled; a loss shows the
 * Unreduce group with the current value and the loss. The return button destroys the whole panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 标准加战力
/// </summary>
public class AddStandingDlg : MonoBehaviour {

    public void OnClick_Return()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 创建自身  
    /// </summary>
    public static void CreatAddStandingDLg(Transform transParent, bool isWin, int defalutStanding, int deltaStanding)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UI/AddStanding") as GameObject);
        go.transform.SetParent(transParent, false);
        go.name = "AddStanding";
        go.gameObject.SetActive(true);

        if (isWin)
        {
            //胜利，战力增量翻倍
            Transform double_ = go.transform.Find("Double");
            // Mathf.Abs drops the sign of deltaStanding, so defalutStanding 100 with delta -10
            // shows "战力：120" and "10X2".
            double_.Find("Text").GetComponent<Text>().text = string.Format("战力：{0}", defalutStanding + Mathf.Abs(deltaStanding) * 2);
            double_.Find("TextOff").GetComponent<Text>().text = string.Format("{0}X2", Mathf.Abs(deltaStanding));
            double_.gameObject.SetActive(true);
            // Each branch hides the other group, so only one group is ever visible.
            go.transform.Find("Unreduce").gameObject.SetActive(false);
        }
        else
        {
            Transform unreduce = go.transform.Find("Unreduce");
            unreduce.Find("Text").GetComponent<Text>().text = string.Format("战力：{0}", defalutStanding);
            // The loss branch leaves defalutStanding unchanged in the text and shows the change as
            // negative, e.g. 100 and 10 give "战力：100" and "-10".
            unreduce.Find("TextOff").GetComponent<Text>().text = string.Format("-{0}", Mathf.Abs(deltaStanding));
            unreduce.gameObject.SetActive(true);
            go.transform.Find("Double").gameObject.SetActive(false);
        }
    }
}
