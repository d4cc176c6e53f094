/*
 * Runs the dialog for a card that grants a set number of spice upgrades, where each upgrade moves
 * one token one step up the chain yellow, red, green, brown. Show parses the allowed number from
 * the card's content1 and copies the master user's counts into a working group. Each accepted
 * click spends one upgrade, changes the working counts and appends a one-step record to
 * upgradeSpiceList. OnClickOk compacts those records with SwitchAfterUpgradedSpiceGroup and sends
 * them as the card's action; in tutorial mode it checks a fixed target instead. Reset restores the
 * starting state, and Cancel closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//宝石升级对话框
public class Spice_PanelSpiceUpgrade : MonoBehaviour {

	//四种宝石数量按钮
	public Text textTitle;
    public Transform transYellowNum;
    public Transform transRedNum;
    public Transform transGreenNum;
    public Transform transBrownNum;

    private Text textYellowNum;
    private Text textRedNum;
    private Text textGreenNum;
    private Text textBrownNum;

	//宝石可升级的箭头
	private Image imageYellowUpgrade;
    private Image imageRedUpgrade;
    private Image imageGreenUpgrade;

	//卡牌数据
	private Spice_CardData cardData;
	//茶商卡说明中宝石的升级次数
	private int upgradeNum;
	//宝石升级后的宝石升级次数
	private int afterUpgradeNum;
	//宝石升级后的四种宝石的数量
	private Spice_SpiceGroup afterUpgradeSpiceGroup;
	//晋升后的宝石信息，用于回退
	private List<Spice_UpgradeSpice> upgradeSpiceList;

    //本方数据
    private Spice_PlayerData playerData;

	//显示
	public void Show(int cardid){

		// New objects on each Show, so counts or records from an earlier opening never carry over.
		afterUpgradeSpiceGroup = new Spice_SpiceGroup ();
		upgradeSpiceList = new List<Spice_UpgradeSpice> ();

        textYellowNum = transYellowNum.Find("Text").GetComponent<Text>();
        textRedNum = transRedNum.Find("Text").GetComponent<Text>();
        textGreenNum = transGreenNum.Find("Text").GetComponent<Text>();
        textBrownNum = transBrownNum.Find("Text").GetComponent<Text>();
        imageYellowUpgrade = transYellowNum.Find("ImageUpgrade").GetComponent<Image>();
        imageRedUpgrade = transRedNum.Find("ImageUpgrade").GetComponent<Image>();
        imageGreenUpgrade = transGreenNum.Find("ImageUpgrade").GetComponent<Image>();

        // The starting counts come from the player whose userid GetMasterUserid returns.
        playerData = Spice_Game.Instance().GetPlayerDataByUserid(Spice_Game.Instance().GetMasterUserid());

        cardData = Spice_CardHelper.Instance().GetCardDataByID(cardid);

		// int.Parse throws unless content1 is a whole number. For example, "2" allows two upgrades
		// and the title shows 2.
		upgradeNum = int.Parse (cardData.content1);
		afterUpgradeNum = upgradeNum;

		textTitle.text = upgradeNum.ToString ();

        afterUpgradeSpiceGroup.yellow_num = playerData.spiceGroup.yellow_num;
        afterUpgradeSpiceGroup.red_num = playerData.spiceGroup.red_num;
        afterUpgradeSpiceGroup.green_num = playerData.spiceGroup.green_num;
        afterUpgradeSpiceGroup.brown_num = playerData.spiceGroup.brown_num;

        textYellowNum.text = afterUpgradeSpiceGroup.yellow_num.ToString();
        textRedNum.text = afterUpgradeSpiceGroup.red_num.ToString();
        textGreenNum.text = afterUpgradeSpiceGroup.green_num.ToString();
        textBrownNum.text = afterUpgradeSpiceGroup.brown_num.ToString();

		UpdateArrows (afterUpgradeSpiceGroup);

		this.gameObject.SetActive (true);

	}

	//隐藏
	public void Dismiss(){

		gameObject.SetActive (false);

	}

	//点击宝石按钮 0黄 1红 2绿 3棕
	public void OnClickSpiceButton(int index){

        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button_upgrade");

		// This check comes first, so once every upgrade is spent no colour is accepted. With 2
		// allowed, the third click gets this message.
		if (afterUpgradeNum <= 0) {

			CommonFunc.ShowMessage ("抱歉，您的升级次数已满");
			return;

		}else if (afterUpgradeSpiceGroup.yellow_num == 0 && index == 0) {

			CommonFunc.ShowMessage ("抱歉，没有黄色宝石");
			return;

		} else if (afterUpgradeSpiceGroup.red_num == 0 && index == 1) {

			CommonFunc.ShowMessage ("抱歉，没有红色宝石");
			return;

		} else if (afterUpgradeSpiceGroup.green_num == 0 && index == 2) {

			CommonFunc.ShowMessage ("抱歉，没有绿色宝石");
			return;

		} else if (index == 3) {

			CommonFunc.ShowMessage ("抱歉，棕色宝石不能升级");
			return;

		} else {

			Spice_UpgradeSpice tempUpgradeSpice;

			switch (index) {

			//升级宝石
			//黄色变为红色
			case 0:

				afterUpgradeSpiceGroup.yellow_num--;
				afterUpgradeSpiceGroup.red_num++;

				// The arguments are the from type, the to type and one upgrade, using the same 0
				// yellow to 3 brown numbering as index.
				tempUpgradeSpice = new Spice_UpgradeSpice (0, 1, 1);

				upgradeSpiceList.Add (tempUpgradeSpice);

				break;

			//红色变为绿色
			case 1:

				afterUpgradeSpiceGroup.red_num--;
				afterUpgradeSpiceGroup.green_num++;

				tempUpgradeSpice = new Spice_UpgradeSpice (1, 2, 1);

				upgradeSpiceList.Add (tempUpgradeSpice);

				break;

			//绿色变为棕色
			case 2:

				afterUpgradeSpiceGroup.green_num--;
				afterUpgradeSpiceGroup.brown_num++;

				tempUpgradeSpice = new Spice_UpgradeSpice (2, 3, 1);

				upgradeSpiceList.Add (tempUpgradeSpice);

				break;
			}

		}

		// Reached after an upgrade for index 0, 1 or 2, because every refusal above returns first.
		afterUpgradeNum--;

		//更新对话框内容
		textTitle.text = afterUpgradeNum.ToString();

        textYellowNum.text = afterUpgradeSpiceGroup.yellow_num.ToString();
        textRedNum.text = afterUpgradeSpiceGroup.red_num.ToString();
        textGreenNum.text = afterUpgradeSpiceGroup.green_num.ToString();
        textBrownNum.text = afterUpgradeSpiceGroup.brown_num.ToString();

		UpdateArrows (afterUpgradeSpiceGroup);
	}

	//将晋升后升级的宝石由多种转换为少种，红升级为绿，绿升级为棕，中间状态就可省略
	public List<Spice_UpgradeSpice> SwitchAfterUpgradedSpiceGroup(List<Spice_UpgradeSpice> upgradedSpiceGroup){

		// Folds one-step records into chains, keeping the input order. For each step it scans the
		// result for the first entry whose end type equals the step's start type. A match takes
		// the step's end type and one more upgradeTimes; with no match, the step is appended as
		// its own entry. Example: yellow to red, yellow to red, red to green gives two
		// yellow-to-red entries, and the first of them becomes yellow to green with 2 upgrades.
		List<Spice_UpgradeSpice> afterUpgradedSpiceGroup = new List<Spice_UpgradeSpice> ();

        for (int index1 = 0, count = upgradedSpiceGroup.Count; index1 < count; index1++)
        {

			bool isFind = false;

            // count2 is read once, which is fine because the result list only grows after this
            // inner loop ends.
            for (int index2 = 0, count2 = afterUpgradedSpiceGroup.Count; index2 < count2; index2++)
            {

				Spice_UpgradeSpice tempUpgradeSpice = afterUpgradedSpiceGroup [index2];

				if (tempUpgradeSpice.toSpiceType == upgradedSpiceGroup [index1].fromSpiceType) {

					tempUpgradeSpice.toSpiceType = upgradedSpiceGroup [index1].toSpiceType;
					tempUpgradeSpice.upgradeTimes++;
					isFind = true;

					// Only the first matching entry is extended.
					break;

				}

			}

			if (!isFind) {

				afterUpgradedSpiceGroup.Add (upgradedSpiceGroup [index1]);
			}

		}


		return afterUpgradedSpiceGroup;

	}

    //是否显示箭头
    private void UpdateArrows(Spice_SpiceGroup afterUpgradeSpiceGroup){

        //升级 > 0 是否显示箭头
        if (afterUpgradeNum > 0)
        {

            // The parameter shadows the field of the same name. An arrow shows for a colour that
            // has tokens while upgrades remain.
            imageYellowUpgrade.gameObject.SetActive(afterUpgradeSpiceGroup.yellow_num > 0);
            imageRedUpgrade.gameObject.SetActive(afterUpgradeSpiceGroup.red_num > 0);
            imageGreenUpgrade.gameObject.SetActive(afterUpgradeSpiceGroup.green_num > 0);

        }
        else
        {

            // With no upgrades left, every arrow is hidden whatever the counts are.
            imageYellowUpgrade.gameObject.SetActive(false);
            imageRedUpgrade.gameObject.SetActive(false);
            imageGreenUpgrade.gameObject.SetActive(false);
        }
    }

	//点击确认按钮
	public void OnClickOk(){

        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button_confirm");

        //新手教程
        if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial))
        {

            // The tutorial needs exactly 2 yellow, 1 red and 1 brown after upgrading; green is not
            // checked. On a mismatch the panel stays open with a hint.
            if (afterUpgradeSpiceGroup.yellow_num == 2 && afterUpgradeSpiceGroup.red_num == 1 && afterUpgradeSpiceGroup.brown_num == 1)
            {

                Spice_GameGuide.Instance().OnStepFinish(Spice_GameGuide.GuideStep.STEP_6);

            }
            else
            {

                CommonFunc.ShowMessage("请将1黄升级为红，1绿升级为棕");

            }

        }
        //联机 离线玩家打牌
        else
        {

			// The message carries the card ID, actionid 0 and the compacted step list.
			Spice_ActionData actionData = new Spice_ActionData ();
			actionData.cardid = cardData.ID;
			actionData.actionid = 0;
			actionData.upgradeSpiceGroup = SwitchAfterUpgradedSpiceGroup (upgradeSpiceList);
		
			Spice_Game_SendMessage.Instance ().SendPlayerActionComplete (actionData);

			Dismiss ();

		}
	}


	//点击取消按钮
	public void OnClickCancel(){

        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");

        if (Spice_Game.Instance().IsRunMode(RunMode.Tutorial))
        {

            // In tutorial mode, cancelling hides step 6's marker and shows step 5 again before
            // closing.
            Spice_GameGuide.Instance().DismissStepNumObject(Spice_GameGuide.GuideStep.STEP_6);
            Spice_GameGuide.Instance().SetStepNum(Spice_GameGuide.GuideStep.STEP_5);
            Spice_GameGuide.Instance().ShowStepNumObject();

        }

		Dismiss ();
	}

	//点击重置按钮
	public void OnClickReset(){

        Spice_AudioManager.Instance.PlayClickAudioSource("music_click_dialog_button");

		afterUpgradeNum = upgradeNum;

		// The counts are read again from the player data rather than from a saved copy, so Reset
		// reflects that data as it is at the time of the click.
		Spice_PlayerData playerData = Spice_Game.Instance ().GetPlayerDataByUserid (Spice_Game.Instance ().GetMasterUserid ());

		afterUpgradeSpiceGroup.yellow_num = playerData.spiceGroup.yellow_num;
		afterUpgradeSpiceGroup.red_num = playerData.spiceGroup.red_num;
		afterUpgradeSpiceGroup.green_num = playerData.spiceGroup.green_num;
		afterUpgradeSpiceGroup.brown_num = playerData.spiceGroup.brown_num;

		textTitle.text = afterUpgradeNum.ToString();

        textYellowNum.text = afterUpgradeSpiceGroup.yellow_num.ToString();
        textRedNum.text = afterUpgradeSpiceGroup.red_num.ToString();
        textGreenNum.text = afterUpgradeSpiceGroup.green_num.ToString();
        textBrownNum.text = afterUpgradeSpiceGroup.brown_num.ToString();

        UpdateArrows (afterUpgradeSpiceGroup);

		// Clearing the records keeps OnClickOk from sending upgrades that Reset has just undone.
		upgradeSpiceList.Clear ();
	}
}
