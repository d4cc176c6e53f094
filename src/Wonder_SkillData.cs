/*
 * Serializable record of one skill use, holding the skill id, a count map keyed by era strings,
 * and a list of era cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
单个玩家的一次技能使用
*/
[Serializable]
public class Wonder_SkillData
{
	public int skillid;
    public Dictionary<string,int> skillEraAgeNumDict;
    public List<int> eraCardList;

    public Wonder_SkillData()
    {

    }
    public Wonder_SkillData(int skillid)
    {
        this.skillid = skillid;

        // Only BUILD_FREE gets a map, giving eras "1", "2" and "3" a count of 1; other skills
        // leave it null.
        if(skillid == Wonder_SKILL.BUILD_FREE) {
            skillEraAgeNumDict = new Dictionary<string, int>();
            skillEraAgeNumDict.Add("1",1);
            skillEraAgeNumDict.Add("2",1);
            skillEraAgeNumDict.Add("3",1);
        }
    }
}
