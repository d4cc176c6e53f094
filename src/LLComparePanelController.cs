/*
 * Shows a card comparison over two players' positions and marks and greys out the loser. After two
 * seconds it runs callback and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LLComparePanelController : MonoBehaviour {

    public System.Action callback;
    public void ShowCompare(int cardCode,int toCardCode,Transform leftTrans,Transform rightTrans) {
        //设置比牌结果显示
        LLGame llgame = LLGame.GetLLGameScript();
        llgame.AddLayer(this.transform).sortingOrder = 20;
        Transform left = this.transform.Find("Left");
        Transform right = this.transform.Find("Right");
        // Only x is copied from each player transform, so each card lines up with its player while
        // keeping its own height and depth.
        left.localPosition = new Vector3(leftTrans.localPosition.x, left.localPosition.y,left.localPosition.z);
        right.localPosition = new Vector3(rightTrans.localPosition.x, right.localPosition.y, right.localPosition.z);
        // The lower code loses; for example, 3 against 5 marks the left side, and equal codes mark
        // neither. The loser's card is reparented before the panel is destroyed, so it stays under
        // that player.
        if (cardCode < toCardCode)
        {
            left.Find("ImageFail").gameObject.SetActive(true);
            //输家卡牌变灰
            left.SetParent(leftTrans);//将显示的卡牌移动到头像处
            leftTrans.GetComponent<Image>().material = llgame.mat;

        }
        else if (cardCode > toCardCode)
        {
            right.Find("ImageFail").gameObject.SetActive(true);
            right.SetParent(rightTrans);//将显示的卡牌移动到头像处
            //输家卡牌变灰
            rightTrans.GetComponent<Image>().material = llgame.mat;
        }
        
        this.Invoke("ShowCompareFinish", 2.0f);

    }

    private void ShowCompareFinish()
    {
        if (callback != null)
        {

            callback();
        }
        Destroy(this.gameObject);
    }



    
}
