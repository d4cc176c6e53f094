/*
 * Fills a skills view for one seat with five rows, one for each of the player's card lists: built,
 * exchange, append, choose and order. Within a row, each distinct skill type gets one slot, taken
 * from the row's children in the order the types first appear. The slot shows the type's icon and
 * the count of its unused cards. CloseView hides every slot's icon and counter but leaves the
 * slots themselves active. ShowPlayerSkills sets num again on each type's first card, so the next
 * fill starts its counts fresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gizmos_ShowPlayerSillControl : MonoBehaviour
{
    public List<Transform> transform_skills;

    [HideInInspector]
    public int theSeatNum;

    Gizmos_GameControl theMaster;

    public void ShowPlayerSkills(Gizmos_GameControl master, int seatNum)
    {
        theMaster = master;

        theSeatNum = seatNum;
        
        Gizmos_PlayerBean playerBean = master.playerControls[seatNum].playerBean;

        // Row i is picked by the switch below, so transform_skills needs at least five entries in
        // that order.
        for(int i = 0; i < 5; i++)
        {
            // skillTypes starts empty for each row, so the same skill type in two lists gets a
            // separate slot in each row.
            List<int> skillTypes = new List<int>();
            List<Gizmos_CardBean> cardBeans = null;
            switch (i)
            {
                case 0:
                    cardBeans = playerBean.buildCards;
                    break;
                case 1:
                    cardBeans = playerBean.exchangeCards;
                    break;
                case 2:
                    cardBeans = playerBean.appendCards;
                    break;
                case 3:
                    cardBeans = playerBean.chooseCards;
                    break;
                case 4:
                    cardBeans = playerBean.orderCards;
                    break;
            }

            foreach(Gizmos_CardBean oneCardBean in cardBeans)
            {
                // Example list: type 3 unused, type 3 used, type 5 unused, type 3 unused. Slot 0
                // opens for type 3 at 1, the used 3 leaves it unchanged, slot 1 opens for type 5
                // at 1, and the last 3 raises slot 0 to 2.
                if (skillTypes.Contains(oneCardBean.skillType))
                {
                    if(!oneCardBean.hasUse)
                    {
                        Transform skill_this = transform_skills[i].GetChild(skillTypes.IndexOf(oneCardBean.skillType));
                        Gizmos_SkillControl code_skill = skill_this.GetComponent<Gizmos_SkillControl>();
                        code_skill.num++;
                        // The count indexes master.numSprites directly, so that list needs a
                        // sprite for every count a row can reach.
                        code_skill.numImage.sprite = master.numSprites[code_skill.num];
                    }
                }
                else
                {
                    // The slot index equals the number of distinct types seen so far in this row,
                    // so each row needs as many children as its list has distinct skill types.
                    Transform skill_this = transform_skills[i].GetChild(skillTypes.Count);
                    skill_this.gameObject.SetActive(true);
                    skill_this.GetChild(1).gameObject.SetActive(true);
                    // Child 1 of a slot is its icon image, chosen by using skillType as an index
                    // into cardSkillSprites.
                    skill_this.GetChild(1).GetComponent<Image>().sprite = master.cardSkillSprites[oneCardBean.skillType];

                    Gizmos_SkillControl code_skill = skill_this.GetComponent<Gizmos_SkillControl>();
                    code_skill.gameObject_num.SetActive(true);
                    if (oneCardBean.hasUse)
                    {
                        // A type whose first card is already used still gets a slot, but it starts
                        // at 0. Later unused cards of that type raise the count.
                        code_skill.num = 0;
                        code_skill.numImage.sprite = master.numSprites[0];
                    }
                    else
                    {
                        code_skill.num = 1;
                        code_skill.numImage.sprite = master.numSprites[1];
                    }

                    skillTypes.Add(oneCardBean.skillType);
                }
            }
        }
    }

    #region 按钮方法
    public void Btn_CloseView_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);
        CloseView();
    }
    #endregion

    public void CloseView()
    {
        gameObject.SetActive(false);

        for(int i = 0; i < 5; i++)//5的缘故是不会增加新技能类型，这里改为5不需要动态修改.
        {
            // Every child of every row is reset, not only the slots filled on the last call.
            for (int j = transform_skills[i].childCount, k = 0;k < j; k++)
            {
                Transform skill_this = transform_skills[i].GetChild(k);
                skill_this.GetChild(1).gameObject.SetActive(false);
                Gizmos_SkillControl code_skill = skill_this.GetComponent<Gizmos_SkillControl>();
                code_skill.gameObject_num.SetActive(false);
            }
        }
    }
}
