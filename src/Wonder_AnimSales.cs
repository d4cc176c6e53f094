/*
 * Animates a trade in which coins fly from userid's tribe toward targetUserid's, while a stack of
 * the traded resources is shown. Play looks up both players' panels and starts AnimStart when both
 * are shown, AnimOtherStart when only one is, and nothing when neither is. Both coroutines build a
 * resource stack with one icon per unit in resBean and a coin stack with coinNum coins. They tween
 * the coin stack for 1.5 seconds, then destroy every spawned object and raise eventOnAnimFinish
 * with userid, targetUserid and coinNum.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class Wonder_AnimSales
{
    /// <summary>
    /// Receives the constructor's three values after the flight; it is never raised when Play finds
    /// neither panel or a coroutine ends early.
    /// </summary>
    public delegate void EventOnAnimFinish(int userid, int targetUserid, int coinNum);
    public EventOnAnimFinish eventOnAnimFinish;
    public float costTime;

    private MonoBehaviour monoBehaviour;
    private int userid;
    private int targetUserid;
    private int coinNum;
    private Wonder_ResourceBean resBean;

    /// <summary>
    /// The constructor only stores values. resBean must be non-null with rsInfos set, because both
    /// coroutines iterate it.
    /// </summary>
    public Wonder_AnimSales(MonoBehaviour monoBehaviour, int userid, int targetUserid, int coinNum, Wonder_ResourceBean resBean, EventOnAnimFinish eventOnAnimFinish = null)
    {
        this.monoBehaviour = monoBehaviour;
        this.userid = userid;
        this.targetUserid = targetUserid;
        this.coinNum = coinNum;
        this.resBean = resBean;
        this.eventOnAnimFinish = eventOnAnimFinish;

        costTime = 1;
    }

    public void Play()
    {
        Wonder_PanelPlayer panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(userid);
        Wonder_PanelPlayer targetPanelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(targetUserid);
        Debug.Log("Wonder_AnimSales userid:" + userid + " targetUserid:" + targetUserid + " panelPlayer != null:"
                + (panelPlayer != null) + " targetPanelPlayer != null:" + (targetPanelPlayer != null));
        // The two branches divide on how many of the two panels exist: both shown, or exactly one
        // shown.
        if (panelPlayer != null && targetPanelPlayer != null)
        {
            Debug.Log("Wonder_AnimSales 222");
            monoBehaviour.StartCoroutine(AnimStart());
        }
        else if ((panelPlayer != null && targetPanelPlayer == null) || (panelPlayer == null && targetPanelPlayer != null))
        {
            Debug.Log("Wonder_AnimSales 111");           
            monoBehaviour.StartCoroutine(AnimOtherStart());
        }
        else
        {
            // With neither panel shown nothing is drawn and the finish callback is not raised.
            Debug.Log("Wonder_AnimSales 333");
        }
    }

    /// <summary>
    /// Checks both panels again and ends without a callback if either is missing, so it is safe to
    /// start only when both players are shown.
    /// </summary>
    public IEnumerator AnimStart()
    {
        Wonder_PanelPlayer panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(userid);
        Wonder_PanelPlayer targetPanelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(targetUserid);
        if (panelPlayer == null || targetPanelPlayer == null)
        {
            yield break;
        }

        // Each tribe transform needs an AnimPos child; the resource stack below also reads AnimPos
        // under the target tribe's parent.
        Vector3 tribePos = panelPlayer.transTribe.Find("AnimPos").position;
        Vector3 targetTribePos = targetPanelPlayer.transTribe.Find("AnimPos").position;

        Transform transCanvasRoot = GameObject.Find("Canvas").transform;
        // 商品
        GameObject objectFlyResStack = GameObject.Instantiate(Wonder_PrefabsManager.Instance().animFlyResStack);
        objectFlyResStack.transform.SetParent(transCanvasRoot);
        // The resource stack stays at the target's panel; only the coin stack moves.
        objectFlyResStack.transform.position = targetPanelPlayer.transTribe.parent.Find("AnimPos").position;
        objectFlyResStack.transform.localScale = Vector3.Scale(objectFlyResStack.transform.localScale, transCanvasRoot.localScale);
        List<GameObject> objectFlyResList = new List<GameObject>();
        // The index into rsInfos picks resourceSprites[i], so the two arrays must line up. E.g.
        // rsInfos nums {2, 0, 1} give two icons of sprite 0 and one of sprite 2.
        for (int i = 0; i < resBean.rsInfos.Length; i++)
        {
            for (int j = 0; j < resBean.rsInfos[i].num; j++)
            {
                GameObject objectFlyRes = GameObject.Instantiate(Wonder_PrefabsManager.Instance().animFlyRes);
                objectFlyRes.transform.SetParent(objectFlyResStack.transform);
                objectFlyRes.transform.transform.localScale = Vector3.Scale(objectFlyRes.transform.localScale, transCanvasRoot.localScale);
                objectFlyRes.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().resourceSprites[i];
                objectFlyResList.Add(objectFlyRes);
            }
        }

        Wonder_AudioManager.Instance.PlayGame2AudioSource("music_coin_fly");
        GameObject objectFlyCoinStack = GameObject.Instantiate(Wonder_PrefabsManager.Instance().animFlyCoinStack);
        objectFlyCoinStack.transform.SetParent(transCanvasRoot);
        objectFlyCoinStack.transform.position = tribePos;
        objectFlyCoinStack.transform.localScale = Vector3.Scale(objectFlyCoinStack.transform.localScale, transCanvasRoot.localScale);
        List<GameObject> objectFlyCoinList = new List<GameObject>();
        // A coinNum of zero or less adds no coins, but the empty stack is still flown and the wait
        // still runs.
        for (int i = 0; i < coinNum; i++)
        {
            GameObject objectFlyCoin = GameObject.Instantiate(Wonder_PrefabsManager.Instance().animFlyCoin);
            objectFlyCoin.transform.SetParent(objectFlyCoinStack.transform);
            objectFlyCoin.transform.transform.localScale = Vector3.Scale(objectFlyCoin.transform.localScale, transCanvasRoot.localScale);
            objectFlyCoinList.Add(objectFlyCoin);
        }

        // Only the stack is tweened; the coins are its children and move with it. The wait equals
        // the tween length, so cleanup runs once it arrives.
        objectFlyCoinStack.transform.DOMove(targetTribePos, 1.5f);
        yield return new WaitForSeconds(1.5f);

        // Every spawned object is destroyed and both lists are emptied before the callback runs.
        GameObject.Destroy(objectFlyCoinStack);
        GameObject.Destroy(objectFlyResStack);
        foreach (GameObject objectCoin in objectFlyCoinList)
        {
            GameObject.Destroy(objectCoin);
        }
        foreach (GameObject objectRes in objectFlyResList)
        {
            GameObject.Destroy(objectRes);
        }
        objectFlyCoinList.Clear();
        objectFlyResList.Clear();

        OnAnimFinish();
    }

    /// <summary>
    /// Covers the case where only one of the two panels is shown; positions for the hidden player
    /// come from the shown panel's transOtherPos and transOtherRes.
    /// </summary>
    public IEnumerator AnimOtherStart()
    {
        // The neighbour data must exist because its userid is compared below.
        Wonder_PlayerData playerData_Left = Wonder_Game.Instance().GetLeftPlayerDataByUserid(userid);
        Wonder_PlayerData playerData_Right = Wonder_Game.Instance().GetRightPlayerDataByUserid(userid);
        Wonder_PanelPlayer panelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(userid);
        Wonder_PanelPlayer targetPanelPlayer = Wonder_Game.Instance().GetPanelPlayerByUserid(targetUserid);

        Debug.Log(" ### AnimOtherStart ### 111");
        if (panelPlayer == null && targetPanelPlayer == null)
        {
            yield break;
        }
        Debug.Log(" ### AnimOtherStart ### 222");

        // If targetUserid is neither neighbour, neither branch runs and all three positions stay
        // Vector3.one, so the stacks appear and move at that point.
        Vector3 tribePos = Vector3.one;
        Vector3 targetTribePos = Vector3.one;
        Vector3 originGetPos = Vector3.one;

        if ((targetUserid == playerData_Left.userid || targetUserid == playerData_Right.userid) 
            && panelPlayer != null && targetPanelPlayer == null)
        {
            // Builder shown, target hidden: coins fly from the builder's tribe to transOtherPos,
            // and the resources appear at transOtherRes.
            Debug.Log(" ### AnimOtherStart ### 333");
            tribePos = panelPlayer.transTribe.Find("AnimPos").position;
            targetTribePos = panelPlayer.transOtherPos.position;
            originGetPos = panelPlayer.transOtherRes.position;
        }
        else if ((targetUserid == playerData_Left.userid || targetUserid == playerData_Right.userid) 
            && panelPlayer == null && targetPanelPlayer != null)
        {
            // Builder hidden, target shown: coins fly from the target's transOtherPos into the
            // target's tribe, and the resources appear at the target panel's AnimPos.
            Debug.Log(" ### AnimOtherStart ### 444");
            tribePos = targetPanelPlayer.transOtherPos.position;
            targetTribePos = targetPanelPlayer.transTribe.Find("AnimPos").position;
            originGetPos = targetPanelPlayer.transTribe.parent.Find("AnimPos").position;
        }

        Transform transCanvasRoot = GameObject.Find("Canvas").transform;
        Debug.Log(" ### AnimOtherStart ### 555");

        // 商品
        GameObject objectFlyResStack = GameObject.Instantiate(Wonder_PrefabsManager.Instance().animFlyResStack);
        objectFlyResStack.transform.SetParent(transCanvasRoot);
        objectFlyResStack.transform.position = originGetPos;
        objectFlyResStack.transform.localScale = Vector3.Scale(objectFlyResStack.transform.localScale, transCanvasRoot.localScale);
        List<GameObject> objectFlyResList = new List<GameObject>();

        Debug.Log(" ### AnimOtherStart ### 666 resBean.rsInfos.Length:" + resBean.rsInfos.Length);
        for (int i = 0; i < resBean.rsInfos.Length; i++)
        {
            for (int j = 0; j < resBean.rsInfos[i].num; j++)
            {
                GameObject objectFlyRes = GameObject.Instantiate(Wonder_PrefabsManager.Instance().animFlyRes);
                objectFlyRes.transform.SetParent(objectFlyResStack.transform);
                objectFlyRes.transform.transform.localScale = Vector3.Scale(objectFlyRes.transform.localScale, transCanvasRoot.localScale);
                objectFlyRes.GetComponent<Image>().sprite = Wonder_SpriteManager.Instance().resourceSprites[i];
                objectFlyResList.Add(objectFlyRes);
            }
        }

        Wonder_AudioManager.Instance.PlayGame2AudioSource("music_coin_fly");
        GameObject objectFlyCoinStack = GameObject.Instantiate(Wonder_PrefabsManager.Instance().animFlyCoinStack);
        objectFlyCoinStack.transform.SetParent(transCanvasRoot);
        objectFlyCoinStack.transform.position = tribePos;
        objectFlyCoinStack.transform.localScale = Vector3.Scale(objectFlyCoinStack.transform.localScale, transCanvasRoot.localScale);
        List<GameObject> objectFlyCoinList = new List<GameObject>();
        Debug.Log(" ### AnimOtherStart ### 777 coinNum:" + coinNum);
        for (int i = 0; i < coinNum; i++)
        {
            GameObject objectFlyCoin = GameObject.Instantiate(Wonder_PrefabsManager.Instance().animFlyCoin);
            objectFlyCoin.transform.SetParent(objectFlyCoinStack.transform);
            objectFlyCoin.transform.transform.localScale = Vector3.Scale(objectFlyCoin.transform.localScale, transCanvasRoot.localScale);
            objectFlyCoinList.Add(objectFlyCoin);
        }

        objectFlyCoinStack.transform.DOMove(targetTribePos, 1.5f);
        yield return new WaitForSeconds(1.5f);

        GameObject.Destroy(objectFlyCoinStack);
        GameObject.Destroy(objectFlyResStack);
        foreach (GameObject objectCoin in objectFlyCoinList)
        {
            GameObject.Destroy(objectCoin);
        }
        foreach (GameObject objectRes in objectFlyResList)
        {
            GameObject.Destroy(objectRes);
        }
        objectFlyCoinList.Clear();
        objectFlyResList.Clear();

        OnAnimFinish();
    }

    /// <summary>
    /// Shared by both coroutines and reached only when one of them runs to its end.
    /// </summary>
    private void OnAnimFinish()
    {        
        if (eventOnAnimFinish != null)
        {
            eventOnAnimFinish(userid, targetUserid, coinNum);
        }
    }

}
