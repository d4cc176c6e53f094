/*
 * Shows a hint dialog for a card's skill and acts on the player's choice. Show stores a skill id,
 * fills in its text and activates the dialog. ClickConfirm acts on the stored id, and Dismiss
 * hides the dialog and resets the id to -1. Both buttons do nothing unless the game is in Online
 * or Single mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Cita_UseCardSkillHint : MonoBehaviour
{
    int cardKillid = -1;

    public void Show(int cardid)
    {
        if (cardid <= 0)
            return;

        // Card 22 maps to skill 100 and card 25 to skill 101. Any other id returns without showing
        // the dialog and leaves the stored id unchanged.
        if (cardid == 22)
            cardKillid = 100;
        else if (cardid == 25)
            cardKillid = 101;
        else
            return;

        Text textHint = transform.Find("Content/TextHint").GetComponent<Text>();
        switch(cardKillid)
        {
            case 100:
                textHint.text = "每回合1次，支付2枚金币，获得3张卡牌。";
                break;
            case 101:
                textHint.text = "每回合1次，丢弃1张手牌，获得2枚金币。";
                break;
        }

        gameObject.SetActive(true);
    }

    public void Dismiss()
    {
        gameObject.SetActive(false);
        cardKillid = -1;
    }

    public void ClickCancle()
    {
        if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
            return;

        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");
        Dismiss();
    }

    public void ClickConfirm()
    {
        if (!Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single))
            return;

        Cita_AudioManager.Instance.PlaySoundGameCommon("music_dilog_button");


        // If no id is stored (-1), neither case matches and the dialog simply closes.
        switch(cardKillid)
        {
            case 100:
                Cita_SkillData skillData = new Cita_SkillData(100);
                Cita_Game_SendMessage.Instance().SendPlayerActionUseSkill(skillData);
                break;
            case 101:
                // For skill 101 no message is sent here. The code saves the main button state,
                // opens action panel mode 3 and puts the current player's hand into discard
                // selection.
                Cita_Game.Instance().panelPlayerAction.SavaMainButtonStatus();
                Cita_Game.Instance().panelPlayerAction.Show(3);
                Cita_Game.Instance().GetPanelPlayerByUserid(Cita_Game.Instance().GetCurrentUserid()).
                SetHandCardSelectedType(Cita_HandCardSelectedType.Type_AbandonCard);
                break;
        }
        
        Dismiss();
    }
}
