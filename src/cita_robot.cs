/*
 * Drives one computer-controlled player at the table by reacting to game events and sending its
 * choices through the Cita_SendMessageToRobotJudge singleton. Init must run first, because every
 * handler and decision method reads the table, the player list and the robot's own player data
 * stored there. When a hero-selection start names this robot's userid, a coroutine waits and
 * submits the role picked by GetBestSelectHeroRole. When an action start names its heroid, a
 * coroutine sends skills, a coin-or-card pick, builds and an action-complete message, with fixed
 * pauses between steps. The decision methods only read the shared data and return choices; the To*
 * methods only send messages.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using System.Linq;

//机器人控制器，便于管理所有机器人
public class Cita_Robot : MonoBehaviour
{
    public static int ACTION_TIMEOUT_OFFLINE = 10;//统一玩家离线的时候，出牌的timeout时间，实际为实时出牌

    /// <summary>
    /// Source of the full hero role list, the roles already taken and the killed hero id used by
    /// the decisions below.
    /// </summary>
    public Cita_TableData tableData;
    /// <summary>
    /// Every player searched when choosing skill targets; the robot's own entry is skipped or
    /// compared by userid where it matters.
    /// </summary>
    public List<Cita_PlayerData> playerDataList;
    /// <summary>
    /// The player this robot controls; it is set only by Init, so Init must be called before any
    /// handler fires.
    /// </summary>
    private Cita_PlayerData selfPlayerData;

    /// <summary>
    /// Stores references to the shared data objects, so later reads see whatever state those
    /// objects hold at that time.
    /// </summary>
    public void Init(Cita_TableData tableData, List<Cita_PlayerData> playerDataList, Cita_PlayerData selfPlayerData)
    {
        this.tableData = tableData;
        this.playerDataList = playerDataList;
        this.selfPlayerData = selfPlayerData;

    }

    /// <summary>
    /// Runs as a coroutine so the selection is sent one second after the start event, not within
    /// the same call.
    /// </summary>
    private IEnumerator ToSelectHeroRole()
    {
        yield return new WaitForSeconds(1);

        Debug.Log(" ### ToSelectHeroRole 111 ");
        Cita_SendMessageToRobotJudge.Instance().SendSelectHeroRoleComplete(this.selfPlayerData.userid, GetBestSelectHeroRole());
        Debug.Log(" ### ToSelectHeroRole 222 ");

    }

    /// <summary>
    /// Each To* method forwards one action to the judge singleton, tagged with this robot's userid.
    /// </summary>
    public void ToPickCoin()
    {
        Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCoin(this.selfPlayerData.userid);
    }

    public void ToPickCardAskfor()
    {
        Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCardAskfor(this.selfPlayerData.userid);
    }

    /// <summary>
    /// Sends only the first offered card, so the caller must pass a list with at least one entry.
    /// </summary>
    public void ToPickCardComplete(List<int> cards)
    {
        Cita_SendMessageToRobotJudge.Instance().SendPlayerActionPickCardComplete(this.selfPlayerData.userid, cards[0]);
    }

    public void ToBuildCard(int cardid)
    {
        Cita_SendMessageToRobotJudge.Instance().SendPlayerActionBuildCard(this.selfPlayerData.userid, cardid);
    }

    public void ToUseSkill(Cita_SkillData skillData)
    {
        Cita_SendMessageToRobotJudge.Instance().SendPlayerActionUseSkill(this.selfPlayerData.userid, skillData);
    }

    /// <summary>
    /// Ends the turn by sending both the userid and the current heroid.
    /// </summary>
    public void ToActionComplete()
    {
        Cita_SendMessageToRobotJudge.Instance().SendHeroActionComplete(this.selfPlayerData.userid, this.selfPlayerData.heroid);
    }

    /// <summary>
    /// Turn script: wait 5 s, send every skill from GetUseSkillData 3 s apart, pick coin or cards,
    /// make up to buildNum build attempts, then end the turn. The pauses give each message time to
    /// be handled before the next decision reads the player data.
    /// </summary>
    IEnumerator PlayerPlayerAction()
    {
        yield return new WaitForSeconds(5);
        //使用技能
        List<Cita_SkillData> skillList = GetUseSkillData();
        if(skillList != null)
        {

            foreach (Cita_SkillData skillData in skillList)
            {
                ToUseSkill(skillData);
                yield return new WaitForSeconds(3);
            }
        }
        //选择拿牌
        if (IsPickCoinBetter())
        {
            ToPickCoin();
            yield return new WaitForSeconds(3);
        }
        else
        {
            ToPickCardAskfor();
            yield return new WaitForSeconds(3);
        }
        //建造
        int times = selfPlayerData.buildNum;
        for(int i=0;i< times; i++)
        {
            // Called again on each attempt, so every choice uses the coin and hand the player data
            // hold at that moment.
            int cardid = GetBestBuildCardid();

            // A -1 means nothing is affordable; that attempt sends nothing and has no pause, but
            // the loop still runs its remaining attempts.
            if(cardid != -1)
            {
                ToBuildCard(cardid);
                yield return new WaitForSeconds(4);

            }
        }

        // Sent even when no skill, pick or build succeeded, so the turn always ends.
        ToActionComplete();
    }

    /// <summary>
    /// Reacts only when the event names this robot's userid; other players' selection starts are
    /// just logged.
    /// </summary>
    public void OnRecvSelectHeroRoleStart(int userid, int timeout, bool isLast)
    {
        Debug.Log("玩家(" + userid +")开始选择英雄， 是否是最后一个："+isLast +"，自己userid:"+this.selfPlayerData.userid);

        if (userid == this.selfPlayerData.userid)
        {
            StartCoroutine(ToSelectHeroRole());
        }

    }

    public void OnRecvPlayerActionStart(int heroid, int timeout)
    {
        Debug.Log("英雄(" + heroid + ")开始执行动作， 自己heroid:"+this.selfPlayerData.heroid + "，自己userid:" + this.selfPlayerData.userid);

        // Events are matched by heroid here, not userid, because turns run in hero order.
        if (heroid == this.selfPlayerData.heroid)
        {
            // If the robot's hero is the killed one, it returns without starting the coroutine, so
            // this robot sends no action at all for that turn.
            if(this.selfPlayerData.heroid == tableData.killheroId)
            {
                return;
            }
            StartCoroutine(PlayerPlayerAction());
        }
    }

    /// <summary>
    /// 观察选牌
    /// </summary>
	public void OnRecvPlayerActionPickCardAskfor(int userid, List<int> cards)
    {
        // Auto-completes with the first offered card only for this robot's own request, and only
        // when card id 30 is not among its built cards.
        if (userid == this.selfPlayerData.userid && !selfPlayerData.buildCards.Contains(30))
        {
            ToPickCardComplete(cards);

        }
    }

    /// <summary>
    /// Returns true (take coin) when the robot cannot afford its most expensive hand card. Example:
    /// hand costs 5 and 3, coin 4: the top cost is 5 and 4 &lt; 5, so true; with coin 5 it returns
    /// false and the robot asks for cards.
    /// </summary>
    public bool IsPickCoinBetter()
    {
        Dictionary<int, int> cardCostPair = new Dictionary<int, int>();

        // Duplicate card ids are recorded once, since only the highest cost matters.
        foreach (int cardid in selfPlayerData.cards)
        {
            if (!cardCostPair.ContainsKey(cardid))
            {
                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
                cardCostPair.Add(cardid, cardData.cost);

            }
        }

        // Re-sorting by cost makes the first entry the highest cost read below.
        cardCostPair = cardCostPair.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, o => o.Value);

        foreach (int key in cardCostPair.Keys)
        {
            Debug.Log(" *** key:" + key + " value:" + cardCostPair[key]);
        }

        // An empty hand leaves the dictionary empty and falls through to false, so the robot asks
        // for cards.
        if (cardCostPair.Keys.Count > 0)
        {
            Debug.Log(" ****0**** value:" + cardCostPair.ElementAt(0).Value);
            if (this.selfPlayerData.coin >= cardCostPair.ElementAt(0).Value)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        return false;

    }

    /// <summary>
    /// Scores each unselected hero role by how well it fits the robot's hand and built cards, picks
    /// the top score, and falls back to a fixed priority list and then to a random unselected role.
    /// Returns -1 only if no role is left.
    /// </summary>
    public int GetBestSelectHeroRole()
    {

        Debug.Log(" ### GetBestSelectHeroRole 111 ");
        int bestHeroRole = -1;
        List<int> unselectheroRoles = new List<int>();
        foreach (int heroRole in tableData.heroRoles)
        {
            if (!tableData.selectedHeroRoles.Contains(heroRole))
            {
                unselectheroRoles.Add(heroRole);
            }
        }
        Debug.Log(" ### GetBestSelectHeroRole 222 unselectheroRoles.Count:" + unselectheroRoles.Count);

        // Scoring runs only with at least one card in hand; with an empty hand the fallback chain
        // decides.
        if (this.selfPlayerData.cards.Count >= 1)
        {

            Dictionary<int, int> heroRoleUseCountPair = new Dictionary<int, int>();
            foreach (int cardid in this.selfPlayerData.cards)
            {


                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
                // Card types 0, 1, 2 and 3 map to roles 5, 8, 4 and 6; other types add nothing.
                if (cardData.type < 4)
                {
                    int heroRoleType = -1;
                    if (cardData.type == 0)
                    {
                        heroRoleType = 5;
                    }
                    else if(cardData.type == 1)
                    {
                        heroRoleType = 8;
                    }
                    else if(cardData.type == 2)
                    {
                        heroRoleType = 4;
                    }
                    else if(cardData.type == 3)
                    {
                        heroRoleType = 6;
                    }

                    // A hand card counts only if it is affordable with two more coins and its role
                    // is free, and each role gets at most 1 from the hand, however many matching
                    // cards there are.
                    if (this.selfPlayerData.coin + 2 >= cardData.cost && unselectheroRoles.Contains(heroRoleType) && !heroRoleUseCountPair.ContainsKey(heroRoleType))
                    {
                        
                        heroRoleUseCountPair.Add(heroRoleType, 1);

                    }
                }

            }

            // Built cards of a mapped type add 1 each to their role, with no cap, so several built
            // cards of one type outweigh hand matches.
            foreach (int cardid in this.selfPlayerData.buildCards)
            {


                Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
                if (cardData.type < 4)
                {
                    int heroRoleType = -1;
                    if (cardData.type == 0)
                    {
                        heroRoleType = 5;
                    }
                    else if (cardData.type == 1)
                    {
                        heroRoleType = 8;
                    }
                    else if (cardData.type == 2)
                    {
                        heroRoleType = 4;
                    }
                    else if (cardData.type == 3)
                    {
                        heroRoleType = 6;
                    }

                    if (unselectheroRoles.Contains(heroRoleType))
                    {
                        if (heroRoleUseCountPair.ContainsKey(heroRoleType))
                        {

                            heroRoleUseCountPair[heroRoleType]++;
                        }
                        else
                        {
                            heroRoleUseCountPair.Add(heroRoleType, 1);
                        }
                    }
                }

            }

            // Role 6 gets one extra point whenever it is free, so with a non-empty hand and role 6
            // free the score table is never empty.
            if (unselectheroRoles.Contains(6) )
            {
                if (heroRoleUseCountPair.ContainsKey(6))
                {

                    heroRoleUseCountPair[6]++;
                }
                else
                {
                    heroRoleUseCountPair.Add(6, 1);
                }
            }

            // OrderByDescending keeps the earlier entry on ties. Example: coin 3, a type-1 card of
            // cost 4 in hand (role 8 = 1), two built type-0 cards (role 5 = 2), role 6 free (6 =
            // 1) gives role 5.
            heroRoleUseCountPair = heroRoleUseCountPair.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, o => o.Value);

            if (heroRoleUseCountPair.Count > 0)
            {
                bestHeroRole = heroRoleUseCountPair.ElementAt(0).Key;
            }

        }

        // Fallback priority when scoring gave nothing: 7, then 3, 4, 2, 1, 8, each taken only if
        // still free.
        if (bestHeroRole == -1)
        {
            if (unselectheroRoles.Contains(7))
            {
                bestHeroRole = 7;
            }
        }

        if (bestHeroRole == -1)
        {
            if (unselectheroRoles.Contains(3))
            {
                bestHeroRole = 3;
            }
        }

        if (bestHeroRole == -1)
        {
            if (unselectheroRoles.Contains(4))
            {
                bestHeroRole = 4;
            }
        }

        if (bestHeroRole == -1)
        {
            if (unselectheroRoles.Contains(2))
            {
                bestHeroRole = 2;
            }
        }
        if (bestHeroRole == -1)
        {
            if (unselectheroRoles.Contains(1))
            {
                bestHeroRole = 1;
            }
        }

        if (bestHeroRole == -1)
        {
            if (unselectheroRoles.Contains(8))
            {
                bestHeroRole = 8;
            }
        }

        if(bestHeroRole == -1)
        {
            // The bound check keeps the index inside the list; when the list is empty the result
            // stays -1.
            int index = Cita_Tools.Random(0, unselectheroRoles.Count);
            if(index < unselectheroRoles.Count)
            {
                bestHeroRole = unselectheroRoles[index];
            }
        }


        return bestHeroRole;
    }

    /// <summary>
    /// 获取最佳建造牌子
    /// </summary>
    /// <returns></returns>
    public int GetBestBuildCardid()
	{
        // Returns the hand card with the highest effective cost that the current coin covers, or
        // -1. Example: coin 4, costs 6, 4 and 2 returns the cost-4 card.
        int bestCardid = -1;

        Dictionary<int, int> cardCostPair = new Dictionary<int, int>();

        foreach (int cardid in selfPlayerData.cards)
        {
            // A card whose id is already built is skipped unless card 27 is built, which allows
            // duplicates.
            if (!selfPlayerData.buildCards.Contains(cardid) || selfPlayerData.buildCards.Contains(27))
            {
                if (!cardCostPair.ContainsKey(cardid))
                {
                    Cita_CardData cardData = Cita_CardHelper.Instance().GetCardDataByID(cardid);
                    // With card 23 built, every type-4 card is treated as one coin cheaper.
                    if (cardData.type == 4 && this.selfPlayerData.buildCards.Contains(23))
                    {
                        cardCostPair.Add(cardid, cardData.cost - 1);
                    }
                    else
                    {
                        cardCostPair.Add(cardid, cardData.cost);
                    }
                    

                }
            }

        }

        cardCostPair = cardCostPair.OrderByDescending(o => o.Value).ToDictionary(p => p.Key, o => o.Value);

        foreach (int key in cardCostPair.Keys)
        {
            Debug.Log(" *** key:" + key + " value:" + cardCostPair[key]);
        }

        // Because the entries are sorted by descending cost, the first affordable one is the most
        // expensive affordable card.
        foreach (int key in cardCostPair.Keys)
        {
            if (this.selfPlayerData.coin >= cardCostPair[key])
            {
                bestCardid = key;
                break;
            }
        }

       

        return bestCardid;
    }

    /// <summary>
    /// Builds the skill messages for the current hero; heroes 4, 5, 6 and 7 send one fixed skill
    /// id, hero 8 may send two, and any heroid not in the switch returns an empty list.
    /// </summary>
    public List<Cita_SkillData> GetUseSkillData()
    {
        List<Cita_SkillData> skills = new List<Cita_SkillData>();

        Cita_SkillData skillData = null;

        int heroid = selfPlayerData.heroid;
        Cita_PlayerData targetPlayerData = null;
        List<int> heroRoles = new List<int>();
        int randomNum = 0;
        switch (heroid)
        {
            case 1://杀手

                 skillData = new Cita_SkillData();
                
            // Role 1 targets a random selected role other than its own. With no candidate the
            // skill is still added, leaving its skillid and target at their default values.
            foreach (int targetHeroRole in this.tableData.selectedHeroRoles)
            {
                if (targetHeroRole != 1)
                {
                    heroRoles.Add(targetHeroRole);
                }
            }
            randomNum = Cita_Tools.Random(0, heroRoles.Count);
            if (randomNum < heroRoles.Count)
            {
                skillData.skillid = 0;
                skillData.targetHeroid = heroRoles[randomNum];
            }

                skills.Add(skillData);

                break;
            case 2://盗贼 
                
                skillData = new Cita_SkillData();
                
                  
                
            foreach (int targetHeroRole in this.tableData.selectedHeroRoles)
            {
                // Role 2 also excludes role 1 and the killed hero from its random targets.
                if (targetHeroRole != 2 && targetHeroRole != 1 
                    && targetHeroRole != this.tableData.killheroId)
                {
                    heroRoles.Add(targetHeroRole);
                }
            }

            randomNum = Cita_Tools.Random(0, heroRoles.Count);
            if (randomNum < heroRoles.Count)
            {
                skillData.skillid = 1;
                skillData.targetHeroid = heroRoles[randomNum];
            }

                skills.Add(skillData);

                break;
            case 3://巫师
                
                skillData = new Cita_SkillData();
                

                
                // Finds the player with the most cards; the strict comparison keeps the earliest
                // player on ties.
                foreach (Cita_PlayerData playerData in playerDataList)
                {
                    if(targetPlayerData == null)
                    {
                        targetPlayerData = playerData;
                    }
                    if(playerData.cards.Count > targetPlayerData.cards.Count)
                    {
                        targetPlayerData = playerData;
                    }
                    
                }

                // If another player holds more cards than the robot, skill 3 targets that player;
                // otherwise skill 2 is sent with a copy of the robot's own hand.
                if(targetPlayerData.userid != this.selfPlayerData.userid && targetPlayerData.cards.Count > this.selfPlayerData.cards.Count)
                {
                    skillData.skillid = 3;
                    skillData.targetUserid = targetPlayerData.userid;
                }
                else
                {
                    skillData.skillid = 2;
                    skillData.cards = Cita_Tools.Clone(this.selfPlayerData.cards);
                }


                skills.Add(skillData);

                break;
            case 4://国王

            skillData = new Cita_SkillData();
            
                  skillData.skillid = 4;
                 skills.Add(skillData);

                break;
            case 5://主教


                
            skillData = new Cita_SkillData();
                
                skillData.skillid = 6;
                
                skills.Add(skillData);

                break;
            case 6://商人


                
            skillData = new Cita_SkillData();
                
                skillData.skillid = 8;
                
                skills.Add(skillData);

                break;
            case 8://军阀


                
            skillData = new Cita_SkillData();
                
                skillData.skillid = 12;
                
                skills.Add(skillData);

                //反击
                Dictionary<int, int> cardBuildCostPair = new Dictionary<int, int>();

            

                // Candidates for skill 13 are other players with a built count other than 7 and a
                // hero other than 5; for each, only its first built card costing 1 is recorded.
                foreach (Cita_PlayerData playerData in playerDataList)
                {
                    if(playerData.userid != selfPlayerData.userid && playerData.buildCards.Count != 7 && playerData.heroid != 5)
                    {
                        foreach (int cardid in playerData.buildCards)
                        {
                            if (Cita_CardHelper.Instance().GetCardDataByID(cardid).cost == 1)
                            {
                                cardBuildCostPair.Add(playerData.userid, cardid);
                                break;
                            }
                        }
                    }
                }

                // The highest-scoring candidate is chosen; the lookup cannot miss because every
                // key came from playerDataList.
                cardBuildCostPair = cardBuildCostPair.OrderByDescending(o => GetPlayerDataByUserid(o.Key).score).ToDictionary(p => p.Key, o => o.Value);
                if(cardBuildCostPair != null && cardBuildCostPair.Count > 0)
                {
                    skillData = new Cita_SkillData();
                    skillData.skillid = 13;
                    skillData.targetUserid = cardBuildCostPair.ElementAt(0).Key;
                    skillData.destroyCardid = cardBuildCostPair.ElementAt(0).Value;
                    skills.Add(skillData);
                }
                

                break;
            case 7://建筑师

                skillData = new Cita_SkillData();

                skillData.skillid = 10;

                skills.Add(skillData);

                break;
        }

        return skills;
    }

    /// <summary>
    /// Linear search by userid; returns null for a missing or empty list or no match.
    /// </summary>
    public Cita_PlayerData GetPlayerDataByUserid(int userid)
    {
        if (this.playerDataList == null || this.playerDataList.Count <= 0)
        {
            return null;
        }
      

        foreach (Cita_PlayerData playerData in playerDataList)
        {
            if (playerData.userid == userid)
            {
                return playerData;
            }
        }
        return null;
    }

    /// <summary>
    /// True when the player exists, has a built count other than 7, and either is not hero 5 or is
    /// hero 5 and also the killed hero; false in every other case, including an unknown userid.
    /// </summary>
    public bool IsDestroyCardByUserid(int userid)
    {

        if(this.tableData != null && this.GetPlayerDataByUserid(userid) != null)
        {
            if(this.GetPlayerDataByUserid(userid).heroid == this.tableData.killheroId || this.GetPlayerDataByUserid(userid).heroid != 5)
            {
                if(GetPlayerDataByUserid(userid).buildCards.Count == 7)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
        

        return false;
    }
    /// <summary>
    /// Returns the same table object passed to Init.
    /// </summary>
    public Cita_TableData GetTableData()
    {

        return this.tableData;

    }

    public void DebugLog(string msg)
    {
        Debug.Log(msg);
    }
}
