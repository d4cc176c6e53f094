/*
 * Shows a floating score label over a player panel after a 0.2 s delay. The constructor only
 * stores its inputs, and nothing happens until Play starts the coroutine on the given
 * MonoBehaviour. The coroutine instantiates the label prefab under the panel and places it 30
 * device units above the panel's gold text. Over 4 s it fades the background and text while rising
 * to 100 units above that text, and PlayFinish then destroys the label.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Manila;

public class Anim_PanelPlayerScore
{
    GameObject scoreObject;
    Text scoreText;
    MonoBehaviour monoBehaviour;
    PanelPlayer panelPlayer;
    int score;

    public Anim_PanelPlayerScore(MonoBehaviour monoBehaviour, PanelPlayer panelPlayer, int score)
    {
        this.monoBehaviour = monoBehaviour;
        this.panelPlayer = panelPlayer;
        this.score = score;
    }

    public void Play()
    {
        monoBehaviour.StartCoroutine(CoinFlyStart(score));
    }

    private IEnumerator CoinFlyStart(int score)
    {
        yield return new WaitForSeconds(0.2f);
        scoreObject = GameObject.Instantiate(MNL_MainGame.Instance().resourceRoot.prefab_PanelPlayerAnimScore);
        scoreObject.transform.SetParent(panelPlayer.transform);
        scoreText = scoreObject.transform.Find("TextScore").GetComponent<Text>();
        Image image = scoreObject.transform.Find("ImageBg").GetComponent<Image>();

        string str = "";
        // Zero counts as a gain, so a score of 0 shows as "+0" and -5 shows as "-5".
        if (score >= 0)
        {
            str = "+" + score.ToString();
        }
        else
        {
            str = score.ToString();
        }
        scoreText.text = str;

        Vector3 pos = panelPlayer.textGoldNum.transform.position;
        Vector3 lastPos = new Vector3(pos.x, pos.y + DeviceTools.TransformToDeviceY(30));
        scoreObject.transform.position = lastPos;
        scoreObject.transform.localScale = new Vector3(1, 1, 1);


        image.DOFade(0, 4);
        scoreText.DOFade(0, 4);
        // Both fades and the move last 4 s, so destroying the label when the move completes also
        // ends the fades.
        scoreObject.transform.DOMoveY(pos.y + DeviceTools.TransformToDeviceY(100), 4).OnComplete(PlayFinish);
    }

    public void PlayFinish()
    {
        GameObject.Destroy(scoreObject);
    }
}
