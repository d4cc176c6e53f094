/*
 * Drives the art market board, with one proTransform entry per seller type. Each entry has a price
 * label and a row of pip children under Progress. artRankData mirrors the board, holding the
 * count, current arts and accumulated price for each type. UpdateProgeress lights pips as cards
 * are sold, and RecoverLandPrice restores a type after a reconnect. UpdateLandPrice animates the
 * season-end price rises one rank at a time, then raises eventUpdateProgressFinish.
 * InitPanelProgress clears everything, while SeasonEndResetProgress clears pips and counts but
 * keeps accumulated prices.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Art_PanelLandProgress : MonoBehaviour
{
    /// <summary>
    /// Receives the same three arguments given to UpdateLandPrice once the rank animation
    /// completes.
    /// </summary>
    public delegate void EventUpdateProgressFinish(Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo, int[] artRank);
    public EventUpdateProgressFinish eventUpdateProgressFinish;

    [SerializeField] private Transform[] proTransform;

    /// <summary>
    /// 封存的艺术市场数据
    /// </summary>
    public Dictionary<int, TableCardInfo> artRankData = new Dictionary<int, TableCardInfo>();

    public void InitPanelProgress()
    {
        for (int i = 0; i < proTransform.Length; i++)
        {
            proTransform[i].Find("TextPrice").GetComponent<Text>().text = "0W";
            Transform transform = proTransform[i].Find("Progress").transform;
            for (int j = 0; j < transform.childCount; j++)
            {
                transform.GetChild(j).gameObject.SetActive(false);
            }
        }

        if (artRankData != null && artRankData.Count > 0)
        {
            foreach (int key in artRankData.Keys)
            {
                // The entries are class instances, so changing their fields while enumerating Keys
                // leaves the dictionary itself unmodified.
                artRankData[key].num = 0;
                artRankData[key].currentArts.Clear();
                artRankData[key].historyPrice = 0;
            }
        }
    }

    /// <summary>
    /// 更新市场信息
    /// </summary>
    public void UpdateProgeress(int sellerType, int num)
    {
        if (sellerType < 0 || sellerType >= proTransform.Length) return;

        Transform tf = proTransform[sellerType].Find("Progress").transform;
        // Lights one pip per unit of num, each time taking the first inactive child. A coroutine
        // runs synchronously up to its first yield, so PlayProgress activates its pip at once and
        // the next pass picks the following child. When every pip is already lit, a pass does
        // nothing.
        for (int i = num; i > 0; i--)
        {
            for (int j = 0; j < tf.childCount; j++)
            {
                if (!tf.GetChild(j).gameObject.activeInHierarchy)
                {
                    if (artRankData.ContainsKey(sellerType))
                    {
                        // If this sale brings the type to five or more, pips light at once instead
                        // of blinking: stored 3 plus num 2 makes 5, so both light directly. A type
                        // with no entry always blinks.
                        if (num + artRankData[sellerType].num >= 5)
                        {
                            tf.GetChild(j).gameObject.SetActive(true);
                            break;
                        }
                        else
                        {
                            StartCoroutine(PlayProgress(tf.GetChild(j).transform));
                            break;
                        }

                    }
                    else
                    {
                        StartCoroutine(PlayProgress(tf.GetChild(j).transform));
                        break;
                    }
                }
            }
        }

        if (artRankData.ContainsKey(sellerType))
        {
            // The count is updated only after the pips, because the threshold above uses the count
            // from before this sale.
            artRankData[sellerType].num += num;
        }
        else
        {
            TableCardInfo data = new TableCardInfo();
            data.num = num;
            artRankData.Add(sellerType, data);
        }
    }


    /// <summary>
    /// 更新艺术市场行情，arkRank:按名次存放卡片类型，playerInfo：玩家拥有的卡片总数，playInfoList：玩卡排名信息
    /// </summary>
    public void UpdateLandPrice(int[] artRank, Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo)
    {
        if (artRank == null || artRank.Length == 0) return;


        StartCoroutine(PlayUpdateProgressAnim(artRank, playerInfo, artRankInfo));
    }


    /// <summary>
    /// 结束一个赛季
    /// </summary>
    public void SeasonEndResetProgress()
    {
        // Walks the children of Content/ProGress rather than proTransform. Unlike
        // InitPanelProgress, it keeps historyPrice and the price labels.
        Transform transform = this.transform.Find("Content/ProGress").transform;

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform tf = transform.GetChild(i).Find("Progress").transform;
            for (int j = 0; j < tf.childCount; j++)
            {
                tf.GetChild(j).gameObject.SetActive(false);
            }
        }

        if (artRankData != null && artRankData.Count > 0)
        {
            foreach (int key in artRankData.Keys)
            {
                artRankData[key].num = 0;
                artRankData[key].currentArts.Clear();
            }
        }
    }

    /// <summary>
    /// 重连恢复艺术价格
    /// </summary>
    public void RecoverLandPrice(int sellerType, int price, int num)
    {
        if (sellerType < 0 || sellerType >= proTransform.Length) return;


        proTransform[sellerType].Find("TextPrice").GetComponent<Text>().text = string.Format("{0}W", price);
        if (artRankData.ContainsKey(sellerType))
        {
            artRankData[sellerType].historyPrice = price;
            // The stored count accumulates, but the pips below are lit from this call's num alone,
            // at once and without blinking: num 3 lights the first three.
            artRankData[sellerType].num += num;
        }
        else
        {
            TableCardInfo data = new TableCardInfo();
            data.historyPrice = price;
            data.num = num;
            artRankData.Add(sellerType, data);
        }


        Transform tf = proTransform[sellerType].Find("Progress").transform;
        for (int j = 0; j < tf.childCount; j++)
        {
            tf.GetChild(j).gameObject.SetActive(false);
        }
        for (int i = num; i > 0; i--)
        {
            for (int j = 0; j < tf.childCount; j++)
            {
                if (!tf.GetChild(j).gameObject.activeInHierarchy)
                {
                    tf.GetChild(j).gameObject.SetActive(true);
                    break;
                }
            }
        }
    }


    /// <summary>
    /// 更新艺术信息，满点特殊处理
    /// </summary>
    private System.Collections.IEnumerator PlayProgress(Transform transform)
    {
        // Blinks the pip on and off in half-second steps for three seconds and leaves it lit.
        transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        transform.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        transform.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        transform.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// 执行更新动画
    /// </summary>
    private System.Collections.IEnumerator PlayUpdateProgressAnim(int[] artRank, Dictionary<string, int> playerInfo, Dictionary<string, int> artRankInfo)
    {
        // Counts the animations started so far. It picks the rank sound and decides when the
        // finish event fires.
        int play_num = 0;
        for (int i = 0; i < artRank.Length; i++)
        {
            if (i != 0)
            {
                // Ranks are spaced two seconds apart, and the first starts at once.
                yield return new WaitForSeconds(2);
            }

            if (play_num == 0)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_SeasonEnd_RankOne");
            }
            else if (play_num == 1)
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_SeasonEnd_RankTwo");
            }
            else
            {
                Art_AudioManager.Instance.PlayGameSound("Sound_SeasonEnd_RankThree");
            }

            if (artRankData.ContainsKey(artRank[i]))//存在这张卡不同的位置，需要计算差值
            {
                // The rise is the new total minus the stored total. The key is the decimal string
                // of the type and must be present, or the indexer throws. For example, stored 30
                // with artRankInfo["2"] = 50 animates +20 for type 2.
                int price = artRankInfo[artRank[i].ToString()] - artRankData[artRank[i]].historyPrice;
                if (price != 0)
                {
                    play_num ++;
                    StartCoroutine(StartAnim(artRank[i], price));
                }
            }
            else
            {
                if (artRankInfo[artRank[i].ToString()] != 0)
                {
                    play_num ++;
                    StartCoroutine(StartAnim(artRank[i], artRankInfo[artRank[i].ToString()]));
                }
            }

            // play_num grows only on a non-zero change, so the finish event is raised only when
            // every ranked type changed price. It fires two seconds after the last rank starts.
            if (play_num == artRank.Length)
            {
                yield return new WaitForSeconds(2);
                eventUpdateProgressFinish(playerInfo, artRankInfo, artRank);
                break;
            }
        }
    }

    private System.Collections.IEnumerator StartAnim(int sellerType, int price)
    {
        //透明度一样，第一次创建的排在前面，持续累加上去的排在后面
        proTransform[sellerType].SetAsLastSibling();
        // Pops the panel to 1.5 scale over half a second, then back to 1 one second later.
        proTransform[sellerType].DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
        yield return new WaitForSeconds(1f);
        proTransform[sellerType].DOScale(new Vector3(1f, 1f, 1f), 0.5f);
        Vector3 vec3 = proTransform[sellerType].transform.position;

        GameObject goldnum = Instantiate(Art_Game.Instance().resourceRoot.prefab_GoldNum) as GameObject;
        Transform root = GameObject.Find("Canvas").transform;
        // The prefab is created with no parent and then reparented keeping its world transform.
        // Multiplying by the canvas scale first therefore leaves the prefab's own local scale once
        // it is under the canvas. The rise of 80 is scaled the same way.
        goldnum.transform.localScale = new Vector3(goldnum.transform.localScale.x * root.localScale.x, goldnum.transform.localScale.y * root.localScale.y, goldnum.transform.localScale.z * root.localScale.z);
        goldnum.transform.position = vec3;
        goldnum.transform.SetParent(root);
        goldnum.transform.Find("TextGoldNum").GetComponent<Text>().text = string.Format("+{0}W", price);
        goldnum.transform.DOMove(new Vector3(vec3.x, vec3.y + 80 * root.localScale.y, vec3.z), 0.5f).OnComplete
        (
            delegate ()
            {
                Destroy(goldnum);
            }
        );
        yield return new WaitForSeconds(0.5f);

        Text gold = proTransform[sellerType].transform.Find("TextPrice").GetComponent<Text>();
        if (!artRankData.ContainsKey(sellerType))
        {
            artRankData.Add(sellerType, new TableCardInfo());
        }
        // historyPrice is raised only here, after the number floats up, so it becomes the base for
        // the next season's difference.
        artRankData[sellerType].historyPrice += price;
        gold.text = string.Format("{0}W", artRankData[sellerType].historyPrice);
    }
}
