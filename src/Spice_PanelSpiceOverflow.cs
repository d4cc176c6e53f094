/*
 * Lets the player give back spice tokens until the four colour counts total ten or fewer. Show
 * keeps an unchanged copy of the incoming counts for Reset and a working copy that each spice
 * click lowers by one. After every change, the title, the four count labels and the per-colour
 * return arrows are redrawn from the working copy. OnClickOk sends the working copy and hides the
 * panel only when the total is ten or fewer. Show must run before any click handler, because it
 * fills the label and image references and creates both copies that the handlers read.
 */
using UnityEngine;
using UnityEngine.UI;

//超出10颗宝石面板
public class Spice_PanelSpiceOverflow : MonoBehaviour {

	//四种宝石数量按钮
	public Text textTitle;
	/// <summary>
	/// Each colour transform must have children named "Text" and "ImageSendBack", which Show looks
	/// up by name.
	/// </summary>
	public Transform transYellowNum;
    public Transform transRedNum;
    public Transform transGreenNum;
    public Transform transBrownNum;

    private Text textYellowNum;
    private Text textRedNum;
    private Text textGreenNum;
    private Text textBrownNum;

	//返回前的宝石数量
	private Image imageYellowSendBack;
    private Image imageRedSendBack;
    private Image imageGreenSendBack;
    private Image imageBrownSendBack;

	//返回前的四种宝石数量
	private Spice_SpiceGroup beforeSendBackSpice;
	//返回后的四种宝石数量
	private Spice_SpiceGroup afterSendBackSpice;

	//显示
	public void Show(Spice_SpiceGroup beforeSendBackSpice){

		// The values are copied into a new group instead of keeping the caller's object, so later
		// changes to that object do not alter what Reset restores.
		this.beforeSendBackSpice = new Spice_SpiceGroup ();
		this.beforeSendBackSpice.yellow_num = beforeSendBackSpice.yellow_num;
		this.beforeSendBackSpice.red_num = beforeSendBackSpice.red_num;
		this.beforeSendBackSpice.green_num = beforeSendBackSpice.green_num;
		this.beforeSendBackSpice.brown_num = beforeSendBackSpice.brown_num;

        // Transform.Find returns null when the named child is missing, and calling GetComponent on
        // that null throws.
        textYellowNum = transYellowNum.Find("Text").GetComponent<Text>();
        textRedNum = transRedNum.Find("Text").GetComponent<Text>();
        textGreenNum = transGreenNum.Find("Text").GetComponent<Text>();
	    textBrownNum = transBrownNum.Find("Text").GetComponent<Text>();
        imageYellowSendBack = transYellowNum.Find("ImageSendBack").GetComponent<Image>();
        imageRedSendBack = transRedNum.Find("ImageSendBack").GetComponent<Image>();
        imageGreenSendBack = transGreenNum.Find("ImageSendBack").GetComponent<Image>();
        imageBrownSendBack = transBrownNum.Find("ImageSendBack").GetComponent<Image>();

        afterSendBackSpice = new Spice_SpiceGroup();
		// Inside Show the unqualified name is the parameter, which shadows the field, so both
		// copies start from the caller's values.
		this.afterSendBackSpice.yellow_num = beforeSendBackSpice.yellow_num;
		this.afterSendBackSpice.red_num = beforeSendBackSpice.red_num;
		this.afterSendBackSpice.green_num = beforeSendBackSpice.green_num;
		this.afterSendBackSpice.brown_num = beforeSendBackSpice.brown_num;

		// Example: 4 yellow, 3 red, 2 green and 3 brown give 12, shown as "(12/10)" wrapped in a
		// rich-text colour tag.
		int count = beforeSendBackSpice.yellow_num + beforeSendBackSpice.red_num + beforeSendBackSpice.green_num + beforeSendBackSpice.brown_num;

		textTitle.text = string.Format ("<color=#09FFFFFF>{0}</color>","(" + count.ToString() + "/10)" );
		textYellowNum.text = beforeSendBackSpice.yellow_num.ToString ();
		textRedNum.text = beforeSendBackSpice.red_num.ToString ();
		textGreenNum.text = beforeSendBackSpice.green_num.ToString ();
		textBrownNum.text = beforeSendBackSpice.brown_num.ToString ();

		this.gameObject.SetActive (true);

		// An arrow shows only for a colour with at least one token, which matches the colours a
		// click can still lower.
		UpdateArrows (beforeSendBackSpice);
	}

	//隐藏
	public void Dismiss(){

		gameObject.SetActive (false);
	}

	//点击宝石按钮 0黄 1红 2绿 3棕
	public void OnClickSpiceButton(int index){

        Spice_AudioManager.Instance.PlayClickAudioSource("music_put_spice");

        int count  = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;
        // Continuing the example, two yellow clicks bring the total from 12 to 11 and then to 10.
        // A third click shows the full message and changes nothing.
        if (count == 10)
        {
            CommonFunc.ShowMessage("满10啦");
            return;
        }
        //是否将某一颜色宝石置为0
        else if (index == 0 && afterSendBackSpice.yellow_num <= 0)
        {
            CommonFunc.ShowMessage("抱歉，没有黄色礼物");
            return;
        }
        else if (index == 1 && afterSendBackSpice.red_num <= 0)
        {
            CommonFunc.ShowMessage("抱歉，没有红色礼物");
            return;
        }
        else if (index == 2 && afterSendBackSpice.green_num <= 0)
        {
            CommonFunc.ShowMessage("抱歉，没有绿色礼物");
            return;
        }
        else if (index == 3 && afterSendBackSpice.brown_num <= 0)
        {
            CommonFunc.ShowMessage("抱歉，没有棕色礼物");
            return;
        }
        else
        {
             // Index 0 is yellow, 1 red, 2 green and 3 brown. One accepted click lowers exactly
             // one count by one.
             switch(index)
             {
             case 0:afterSendBackSpice.yellow_num = afterSendBackSpice.yellow_num - 1;break;
             case 1:afterSendBackSpice.red_num = afterSendBackSpice.red_num - 1;break;
             case 2:afterSendBackSpice.green_num = afterSendBackSpice.green_num - 1;break;
             case 3:afterSendBackSpice.brown_num = afterSendBackSpice.brown_num - 1;break;
             }
        }

		//更新返回的宝石数量
		count  = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;
		// The title shows the new total after the decrement, e.g. "(11/10)" after the first click
		// from 12.
		textTitle.text = string.Format ("<color=#09FFFFFF>{0}</color>","(" + count.ToString() + "/10)" );

        textYellowNum.text = afterSendBackSpice.yellow_num.ToString();
		textRedNum.text = afterSendBackSpice.red_num.ToString ();
		textGreenNum.text = afterSendBackSpice.green_num.ToString ();
		textBrownNum.text = afterSendBackSpice.brown_num.ToString ();

        UpdateArrows (afterSendBackSpice);
		
	}

    //显示箭头
    private void UpdateArrows(Spice_SpiceGroup spiceGroup){

        // Shared by Show, the spice click and Reset. Each arrow's visibility depends only on
        // whether that colour's count in the given group is above zero.
        imageYellowSendBack.gameObject.SetActive(spiceGroup.yellow_num > 0);
        imageRedSendBack.gameObject.SetActive(spiceGroup.red_num > 0);
        imageGreenSendBack.gameObject.SetActive(spiceGroup.green_num > 0);
        imageBrownSendBack.gameObject.SetActive(spiceGroup.brown_num > 0);

    }

	//点击确认按钮
	public void OnClickOk(int index){

        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button_confirm");

        int count = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;
		// From 12 tokens with one returned, 11 keeps the panel open with a message. At 10 or fewer
		// the working counts are sent and the panel closes.
		if (count > 10) {

			CommonFunc.ShowMessage ("抱歉，您需要退还礼物。");

		} else {

			Spice_Game_SendMessage.Instance ().SendPlayerSendbackSpiceComplete (afterSendBackSpice);

			Dismiss ();
		}
	}


	//点击重置按钮
	public void OnClickReset(){

        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");

		// Copies the Show-time baseline back into the same working object, undoing every click
		// since Show. This needs Show to have created both groups.
		afterSendBackSpice.yellow_num = beforeSendBackSpice.yellow_num;
		afterSendBackSpice.red_num = beforeSendBackSpice.red_num;
		afterSendBackSpice.green_num = beforeSendBackSpice.green_num;
		afterSendBackSpice.brown_num = beforeSendBackSpice.brown_num;

		int count  = afterSendBackSpice.yellow_num + afterSendBackSpice.red_num + afterSendBackSpice.green_num + afterSendBackSpice.brown_num;

		//更新返回的宝石数量
		textTitle.text = string.Format ("<color=#09FFFFFF>{0}</color>","(" + count.ToString() + "/10)" );

        textYellowNum.text = afterSendBackSpice.yellow_num.ToString();
		textRedNum.text = afterSendBackSpice.red_num.ToString ();
		textGreenNum.text = afterSendBackSpice.green_num.ToString ();
		textBrownNum.text = afterSendBackSpice.brown_num.ToString ();

        // Arrows come back for every colour that had tokens at Show.
        UpdateArrows (afterSendBackSpice);
	}
}
