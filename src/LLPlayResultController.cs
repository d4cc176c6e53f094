/*
 * Shows a short on-screen result after a card is played. CreatePlayResultPanel replaces any
 * existing "PlayResultPanel" under the game object with a fresh prefab instance on its own canvas
 * layer. ShowPlayResult then reads userid, cardcode and the optional touserid and tocardcode from
 * the JSON. It activates the child named after the card code and fills in both players' seat
 * backgrounds. For the Guard card it also shows the guessed card and whether the guess was right.
 * After 2 s the panel destroys itself and the callback runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using LitJson;

public class LLPlayResultController : MonoBehaviour {

    //所有指名色卡片
    public Sprite[] GuardGuseeCodes;


    void Start () {
		
	}
	
    
    //生成结果Panel
    public static GameObject CreatePlayResultPanel()
    {
        LLGame llGame = LLGame.GetLLGameScript();
        // Without the game script there is nothing to attach to, so no panel is created.
        if (llGame == null) return null;
        Transform playResultTransform = llGame.transform.Find("PlayResultPanel");
        if (playResultTransform != null)
        {
            // An older result panel is removed so that only the new instance below stays as the
            // visible result.
            Destroy(playResultTransform.gameObject);
        }
        GameObject panelPlayResult = Instantiate(llGame.panelPlayResultPrefab);
        panelPlayResult.name = "PlayResultPanel";
        panelPlayResult.transform.SetParent(llGame.transform,false);
        Canvas canvas=llGame.AddLayer(panelPlayResult.transform);
        // The layer canvas returned by AddLayer is given sorting order 20, so the panel draws
        // above canvases with lower orders.
        canvas.sortingOrder = 20;
        return panelPlayResult;
    }
    //初始化结果
    public void ShowPlayResult(JsonData data,Action callBack)
    {
        int userId = (int)data[@"userid"];
        int cardCode = (int)data[@"cardcode"];
        LLPlayerData beSeenPlayerData = null;
        bool hasToUserId=data.Contains(@"touserid");
        // -2 is only a placeholder; it is read only when touserid is present.
        int ToUserId=-2;
        if (hasToUserId)
        {
            ToUserId = (int)data[@"touserid"];
            beSeenPlayerData = LLData.Instance().GetPlayerDataWithUserid(ToUserId);
        }
        bool isSelf = NetManager.Instance().CheckIsSelf(userId);


        // The prefab holds one child per card type, named by its numeric code such as "1", and
        // only the played card's child is shown.
        Transform cardTrans = transform.Find(cardCode.ToString());

        cardTrans.gameObject.SetActive(true);

        Transform resultTrans = cardTrans.Find("Result");

        Transform player1 = resultTrans.Find("player1");
        if (player1 != null)
        {
            // A player's seat background comes from the LLPlayer under playerRoot at that player's
            // index.
            player1.GetComponent<Image>().sprite = LLGame.GetLLGameScript().playerRoot.GetChild(LLData.GetPlayerIndex(userId)).GetComponent<LLPlayer>().seatBg;
        }
        Transform player2 = resultTrans.Find("player2");
        if (player2 != null)
        {
            // With a target, player2 shows the target's seat; without one, both images show the
            // acting player's seat.
            if (hasToUserId)
            { 
                player2.GetComponent<Image>().sprite = LLGame.GetLLGameScript().playerRoot.GetChild(LLData.GetPlayerIndex(ToUserId)).GetComponent<LLPlayer>().seatBg;
            }
            else
            {
                player2.GetComponent<Image>().sprite = LLGame.GetLLGameScript().playerRoot.GetChild(LLData.GetPlayerIndex(userId)).GetComponent<LLPlayer>().seatBg;
            }
        }

        // Only the Guard case sets extra content; every other card type just shows its activated
        // child.
        switch ((eLLCardType)cardCode)
        {
            case eLLCardType.Guard:
                {
                    // The self and non-self branches do the same thing, so every viewer sees the
                    // same guess and verdict.
                    if(isSelf)
                    {
                        if (hasToUserId && data.Contains(@"tocardcode"))
                        {
                            int guardResult = (int)data[@"tocardcode"];
                            resultTrans.Find("guessCode").GetComponent<Image>().sprite = GuardGuseeCodes[guardResult - 1];
                            // The guess counts as correct when the target's known hand contains
                            // the guessed code, and exactly one of "correct" and "wrong" is left
                            // active.
                            if(beSeenPlayerData.playerhandcard.Contains(guardResult))
                            {
                                resultTrans.Find("correct").gameObject.SetActive(true);
                                resultTrans.Find("wrong").gameObject.SetActive(false);
                            }
                            else
                            {
                                resultTrans.Find("correct").gameObject.SetActive(false);
                                resultTrans.Find("wrong").gameObject.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        if (hasToUserId && data.Contains(@"tocardcode"))
                        {
                            int guardResult = (int)data[@"tocardcode"];
                            resultTrans.Find("guessCode").GetComponent<Image>().sprite = GuardGuseeCodes[guardResult - 1];
                            if (beSeenPlayerData.playerhandcard.Contains(guardResult))
                            {
                                resultTrans.Find("correct").gameObject.SetActive(true);
                                resultTrans.Find("wrong").gameObject.SetActive(false);
                            }
                            else
                            {
                                resultTrans.Find("correct").gameObject.SetActive(false);
                                resultTrans.Find("wrong").gameObject.SetActive(true);
                            }
                        }
                    }

                }break;
            case eLLCardType.Priest:
                {
                    
                }break;
            case eLLCardType.Baron:
                {
                    
                }break;
            case eLLCardType.Handmaid:
                {
                    
                }break;
            case eLLCardType.Prince:
                {
                    
                }break;
            case eLLCardType.King:
                {
                    
                }break;
            case eLLCardType.Countess:
                {
                    
                }break;
            case eLLCardType.Princess:
                {
                    
                }break;
        }
        // Hiding runs as a coroutine on this panel, so it stops if the panel is destroyed before
        // the 2 s are up.
        StartCoroutine(HidePlayResult(cardTrans,callBack));
    }
    IEnumerator HidePlayResult(Transform cardTrans,Action callBack)
    {
        yield return new WaitForSeconds(2f);
        // Unity defers Destroy to the end of the frame, so the callback below still runs in this
        // frame while the panel exists.
        Destroy(gameObject);
        callBack.Invoke();
    }

}
