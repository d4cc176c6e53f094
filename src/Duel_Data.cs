/*
 * Defines the data model for a two-player card duel. It covers card definitions (era, wonder,
 * develop), per-player state, table state, restore and game-over payloads, and constant tables for
 * element types, resource codes, message keys and IDs. Resource arrays on cards hold the codes
 * from Duel_Resource (1 stone, 2 clay, 3 wood, 4 china, 5 silk), and every switch over resources
 * here uses those same codes. Duel_PlayerInfo turns such arrays into counts and prices in
 * Duel_ResourceBean, and a gain by one player raises the other player's price.
 * Duel_PlayerInfo.InitData sets starting gold and prices before play. AddDevelopCard and
 * UpdateConflictIndicator reach the Duel_Create_DevelopCard and Duel_Game singletons.
 */
using System.Collections.Generic;

#region OK

public class Duel_EraCard_Data
{
    public int ID;

    public int type;

    public int eraAge;

    public string name;

    public Need need = new Need();

    public Worth worth = new Worth();

    public string description;

    /// <summary>
    /// Null reward and advReward print as "null". Arrays go through Duel_Data.ArrayToString, so a
    /// null or an empty array also prints "null".
    /// </summary>
    public override string ToString()
    {
        return "ID:" + ID + " type:" + type + " eraAge:" + eraAge + " name:" + name + " need.resources:" + Duel_Data.ArrayToString(need.resources) + " need.gold:" + need.gold + " need.chainEraCardID:" + need.chainEraCardID + " worth.gold:" + worth.gold + " worth.chainEraCardID:" + worth.chainEraCardID + " worth.score:" + worth.score + " worth.scienceID:" + worth.scienceID + " worth.conflict:" + worth.conflict + " worth.resources:" + Duel_Data.ArrayToString(worth.resources) + " worth.orResources:" + Duel_Data.ArrayToString(worth.orResources) + " worth.oneResources:" + Duel_Data.ArrayToString(worth.oneResources) + " worth.reward:{" + ((worth.reward == null) ? "null" : ("elementType:" + worth.reward.elementType + " eachWinGold:" + worth.reward.eachWinGold)) + "} worth.advReward:{" + ((worth.advReward != null) ? ("elementTypes:" + Duel_Data.ArrayToString(worth.advReward.elementTypes) + " eachWinGold:" + worth.advReward.eachWinGold + " eachWinScore:" + worth.advReward.eachWinScore) : "null") + "}";
    }

    public class Need
    {
        public int[] resources;

        public int gold;

        public int chainEraCardID;
    }

    public class Worth
    {
        public int gold;

        public int chainEraCardID;

        public int score;

        public int scienceID;

        public int conflict;

        public int[] resources;

        public int[] orResources;

        public int[] oneResources;

        public SameTypeReward reward;

        public AdvancedSameTypeReward advReward;
    }

    public class SameTypeReward
    {
        public int elementType;

        public int eachWinGold;
    }

    public class AdvancedSameTypeReward
    {
        public int[] elementTypes;

        public int eachWinGold;

        public int eachWinScore;
    }
}

/// <summary>
/// ParseCardData in Duel_Create_WonderCard fills this field by field. need and worth are created
/// here so the parser can assign into them with no null checks.
/// </summary>
public class Duel_WonderCard_Data
{
    public int ID;

    public string name;

    public Need need = new Need();

    public Worth worth = new Worth();

    public string description;

    public override string ToString()
    {
        // Prints neither need.resources nor description.
        return "ID:" + ID + " name:" + name + " worth.gold:" + worth.gold + " worth.oppoLoseGold:" + worth.oppoLoseGold + " worth.score:" + worth.score + " worth.conflict:" + worth.conflict + " worth.oneAbandonDevelopSignIn3:" + worth.oneAbandonDevelopSignIn3 + " worth.orResources:" + Duel_Data.ArrayToString(worth.orResources) + " worth.onceMore:" + worth.onceMore + " worth.oppoLoseOneElement:" + worth.oppoLoseOneElement + " worth.oneAbandonCard:" + worth.oneAbandonCard;
    }

    public class Need
    {
        public int[] resources;
    }

    public class Worth
    {
        public int gold;

        public int oppoLoseGold;

        public int score;

        public int conflict;

        public int oneAbandonDevelopSignIn3;

        public int[] orResources;

        public int onceMore;

        public int oppoLoseOneElement;

        public int oneAbandonCard;
    }
}

public class Duel_DevelopCard_Data
{
    public int ID;

    public string name;

    public string description;

    /// <summary>
    /// Created here so AddSkill works after either constructor.
    /// </summary>
    public List<Duel_Develop.Skill> developSkill = new List<Duel_Develop.Skill>();

    public Duel_DevelopCard_Data()
    {
    }

    public Duel_DevelopCard_Data(int ID, string name)
    {
        this.ID = ID;
        this.name = name;
    }

    /// <summary>
    /// Does the same as the two-argument constructor, for objects made with the parameterless one.
    /// </summary>
    public void SetBaseInfo(int ID, string name)
    {
        this.ID = ID;
        this.name = name;
    }

    public void AddSkill(Duel_Develop.Skill skill)
    {
        this.developSkill.Add(skill);
    }

    public override string ToString()
    {
        // Each skill is appended after a space and printed by its enum name. For example, skills
        // Win4Score and Win6Gold give "ID:… name:… Win4Score Win6Gold"; with no skills, nothing
        // follows the name.
        string text = "";
        foreach (Duel_Develop.Skill current in this.developSkill)
        {
            text = text + " " + current;
        }
        return "ID:" + this.ID + " name:" + this.name + text;
    }
}

public class Duel_Data
{
    /// <summary>
    /// {1,1,5} becomes "[1,1,5]" with no spaces. Null and empty both give the text "null", so the
    /// output does not tell them apart.
    /// </summary>
    public static string ArrayToString(int[] input)
    {
        if (input != null && input.Length != 0)
        {
            string text = "[";
            for (int i = 0; i < input.Length; i++)
            {
                if (i == 0)
                {
                    text += input[i];
                }
                else
                {
                    text = text + "," + input[i];
                }
            }
            text += "]";
            return text;
        }
        return "null";
    }
}

public class Duel_PlayerInfo
{
    public int playerId;

    public string nickname;

    public bool isVip;

    public string avatarurl;

    /// <summary>
    /// Gold; InitData starts it at 7, and a Win6Gold develop card adds 6.
    /// </summary>
    public int rGold;

    /// <summary>
    /// Chain numbers added by AddChainFlag, which skips -1 and keeps duplicates.
    /// </summary>
    public List<int> chainFlag = new List<int>();

    public int score;

    public int forcePoint;

    /// <summary>
    /// Counts are this player's own. The prices are set from the other player's counts when the
    /// other player's AddResources receives this bean as oppoResource.
    /// </summary>
    public Duel_ResourceBean resource = new Duel_ResourceBean();

    /// <summary>
    /// A price of 0 means no fixed cost for that resource. AddFixedResources sets it to 1.
    /// </summary>
    public Duel_ResourceBean resFixedCost = new Duel_ResourceBean();

    /// <summary>
    /// One bean per AddTempResources call, each holding the counts of one card's codes.
    /// </summary>
    public List<Duel_ResourceBean> tempResource = new List<Duel_ResourceBean>();

    public List<int> ownDevelop = new List<int>();

    /// <summary>
    /// Science ID mapped to how many times it was gained; key 0 is Duel_Science.ID.Special.
    /// </summary>
    public Dictionary<int, int> ownScience = new Dictionary<int, int>();

    /// <summary>
    /// Keyed by wonder card number; entries come from AddWonderCardsInfo and are updated by
    /// BuildWonderCardFinished.
    /// </summary>
    public Dictionary<int, Duel_WonderCardBean> wonders = new Dictionary<int, Duel_WonderCardBean>();

    /// <summary>
    /// Card IDs grouped by card type, filled by AddEarCardInfo.
    /// </summary>
    public Dictionary<int, List<int>> earCards = new Dictionary<int, List<int>>();

    public int[] militaryGoldPunishment;

    public void InitData()
    {
        // Sets gold to 7, score to 0, each resource count to 0 and price to 2, fixed-cost prices
        // to 0, and clears the collections. forcePoint and the resFixedCost counts are not set
        // here.
        this.rGold = 7;
        this.score = 0;
        this.chainFlag.Clear();
        this.resource.rsChina.resourceNum = 0;
        this.resource.rsChina.resourcePrice = 2;
        this.resource.rsClay.resourceNum = 0;
        this.resource.rsClay.resourcePrice = 2;
        this.resource.rsSilk.resourceNum = 0;
        this.resource.rsSilk.resourcePrice = 2;
        this.resource.rsStone.resourceNum = 0;
        this.resource.rsStone.resourcePrice = 2;
        this.resource.rsWood.resourceNum = 0;
        this.resource.rsWood.resourcePrice = 2;

        this.resFixedCost.rsChina.resourcePrice = 0;
        this.resFixedCost.rsClay.resourcePrice = 0;
        this.resFixedCost.rsSilk.resourcePrice = 0;
        this.resFixedCost.rsStone.resourcePrice = 0;
        this.resFixedCost.rsWood.resourcePrice = 0;

        this.tempResource.Clear();
        this.ownDevelop.Clear();
        this.ownScience.Clear();
        this.wonders.Clear();
        this.earCards.Clear();

        // Filled in order [0, 2, 5] from Duel_WarData.
        this.militaryGoldPunishment = new int[]
        {
            Duel_WarData.LOSED_GOLD_ZERO,
            Duel_WarData.LOSED_GOLD_TWO,
            Duel_WarData.LOSED_GOLD_FIVE
        };
    }

    /// <summary>
    /// For each code, adds one to this player's count and reprices the opponent's copy. If the
    /// opponent's price is already 1 or less (pinned by AddFixedResources), it is set to 1.
    /// Otherwise it becomes 2 plus this player's new count. Example: this player has 1 stone and
    /// gains code 1, so the count is 2 and the opponent's stone price is 2+2=4. Repeated codes
    /// apply one after another, and codes outside 1 to 5 are ignored. oppoResource must be non-null
    /// whenever cardResources is.
    /// </summary>
    public void AddResources(int[] cardResources, Duel_ResourceBean oppoResource)
    {
        if (cardResources != null)
        {
            int[] array = cardResources;
            for (int i = 0; i < array.Length; i++)
            {
                int num = array[i];
                switch (num)
                {
                    case 1:
                        this.resource.rsStone.resourceNum++;
                        if (oppoResource.rsStone.resourcePrice <= 1)
                        {
                            oppoResource.rsStone.resourcePrice = 1;
                        }
                        else
                        {
                            oppoResource.rsStone.resourcePrice = 2 + this.resource.rsStone.resourceNum;
                        }
                        break;
                    case 2:
                        this.resource.rsClay.resourceNum++;
                        if (oppoResource.rsClay.resourcePrice <= 1)
                        {
                            oppoResource.rsClay.resourcePrice = 1;
                        }
                        else
                        {
                            oppoResource.rsClay.resourcePrice = 2 + this.resource.rsClay.resourceNum;
                        }
                        break;
                    case 3:
                        this.resource.rsWood.resourceNum++;
                        if (oppoResource.rsWood.resourcePrice <= 1)
                        {
                            oppoResource.rsWood.resourcePrice = 1;
                        }
                        else
                        {
                            oppoResource.rsWood.resourcePrice = 2 + this.resource.rsWood.resourceNum;
                        }
                        break;
                    case 4:
                        this.resource.rsChina.resourceNum++;
                        if (oppoResource.rsChina.resourcePrice <= 1)
                        {
                            oppoResource.rsChina.resourcePrice = 1;
                        }
                        else
                        {
                            oppoResource.rsChina.resourcePrice = 2 + this.resource.rsChina.resourceNum;
                        }
                        break;
                    case 5:
                        this.resource.rsSilk.resourceNum++;
                        if (oppoResource.rsSilk.resourcePrice <= 1)
                        {
                            oppoResource.rsSilk.resourcePrice = 1;
                        }
                        else
                        {
                            oppoResource.rsSilk.resourcePrice = 2 + this.resource.rsSilk.resourceNum;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// For each code, pins this player's price for that resource to 1, both in resFixedCost and in
    /// resource. AddResources on the other side keeps a price of 1 or less at 1. Codes outside 1 to
    /// 5 are ignored, and a null array does nothing.
    /// </summary>
    public void AddFixedResources(int[] cardFixedResources)
    {
        if (cardFixedResources != null)
        {
            int[] array = cardFixedResources;
            for (int i = 0; i < array.Length; i++)
            {
                int num = array[i];
                switch (num)
                {
                    case 1:
                        this.resFixedCost.rsStone.resourceNum = 0;
                        this.resFixedCost.rsStone.resourcePrice = 1;
                        this.resource.rsStone.resourcePrice = 1;
                        break;
                    case 2:
                        this.resFixedCost.rsClay.resourceNum = 0;
                        this.resFixedCost.rsClay.resourcePrice = 1;
                        this.resource.rsClay.resourcePrice = 1;
                        break;
                    case 3:
                        this.resFixedCost.rsWood.resourceNum = 0;
                        this.resFixedCost.rsWood.resourcePrice = 1;
                        this.resource.rsWood.resourcePrice = 1;
                        break;
                    case 4:
                        this.resFixedCost.rsChina.resourceNum = 0;
                        this.resFixedCost.rsChina.resourcePrice = 1;
                        this.resource.rsChina.resourcePrice = 1;
                        break;
                    case 5:
                        this.resFixedCost.rsSilk.resourceNum = 0;
                        this.resFixedCost.rsSilk.resourcePrice = 1;
                        this.resource.rsSilk.resourcePrice = 1;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Touches neither this player's fields nor the beans' other parts; it works only on the two
    /// beans passed in. For each code, it takes one from oppoResource's count when that count is at
    /// least 1, so the count never goes negative. It lowers resource's price by one when the price
    /// is above 2. Example: a stone price of 4 becomes 3. A price of 2, or one pinned at 1, is left
    /// as is.
    /// </summary>
    public void RemoveResources(int[] cardResources, Duel_ResourceBean oppoResource, Duel_ResourceBean resource)
    {
        if (cardResources != null)
        {
            int[] array = cardResources;
            for (int i = 0; i < array.Length; i++)
            {
                int num = array[i];
                switch (num)
                {
                    case 1:
                        if (oppoResource.rsStone.resourceNum >= 1)
                        {
                            oppoResource.rsStone.resourceNum--;
                        }
                        if (resource.rsStone.resourcePrice > 2)
                        {
                            resource.rsStone.resourcePrice--;
                        }
                        break;
                    case 2:
                        if (oppoResource.rsClay.resourceNum >= 1)
                        {
                            oppoResource.rsClay.resourceNum--;
                        }
                        if (resource.rsClay.resourcePrice > 2)
                        {
                            resource.rsClay.resourcePrice--;
                        }
                        break;
                    case 3:
                        if (oppoResource.rsWood.resourceNum >= 1)
                        {
                            oppoResource.rsWood.resourceNum--;
                        }
                        if (resource.rsWood.resourcePrice > 2)
                        {
                            resource.rsWood.resourcePrice--;
                        }
                        break;
                    case 4:
                        if (oppoResource.rsChina.resourceNum >= 1)
                        {
                            oppoResource.rsChina.resourceNum--;
                        }
                        if (resource.rsChina.resourcePrice > 2)
                        {
                            resource.rsChina.resourcePrice--;
                        }
                        break;
                    case 5:
                        if (oppoResource.rsSilk.resourceNum >= 1)
                        {
                            oppoResource.rsSilk.resourceNum--;
                        }
                        if (resource.rsSilk.resourcePrice > 2)
                        {
                            resource.rsSilk.resourcePrice--;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Builds one new bean that counts the codes and appends it as a single entry, so {1,1,3} adds
    /// one bean with stone 2 and wood 1. The prices in that bean keep the default of 2. A null
    /// array adds nothing, while an empty array adds a bean of zeros.
    /// </summary>
    public void AddTempResources(int[] cardTempResources)
    {
        if (cardTempResources != null)
        {
            Duel_ResourceBean duel_ResourceBean = new Duel_ResourceBean();
            int[] array = cardTempResources;
            for (int i = 0; i < array.Length; i++)
            {
                int num = array[i];
                switch (num)
                {
                    case 1:
                        duel_ResourceBean.rsStone.resourceNum++;
                        break;
                    case 2:
                        duel_ResourceBean.rsClay.resourceNum++;
                        break;
                    case 3:
                        duel_ResourceBean.rsWood.resourceNum++;
                        break;
                    case 4:
                        duel_ResourceBean.rsChina.resourceNum++;
                        break;
                    case 5:
                        duel_ResourceBean.rsSilk.resourceNum++;
                        break;
                }
            }
            this.tempResource.Add(duel_ResourceBean);
        }
    }

    /// <summary>
    /// -1 means "no science" and is skipped. Otherwise the count for that ID goes up by one, so
    /// adding ID 3 twice gives ownScience[3] == 2.
    /// </summary>
    public void AddScience(int scienceID)
    {
        if (scienceID == -1)
        {
            return;
        }
        if (this.ownScience.ContainsKey(scienceID))
        {
            this.ownScience[scienceID]++;
            return;
        }
        this.ownScience.Add(scienceID, 1);
    }

    /// <summary>
    /// Records the card number, then looks up its definition and applies the skills that take
    /// effect at once: Win4Score and Win7Score add to score, and Win6Gold adds 6 gold. Skills with
    /// no case here change nothing at this point. The same card number can be recorded more than
    /// once.
    /// </summary>
    public void AddDevelopCard(int cardNo)
    {
        if (this.ownDevelop == null)
        {
            return;
        }
        this.ownDevelop.Add(cardNo);
        List<Duel_Develop.Skill> developSkill = Duel_Create_DevelopCard.Instance().GetDevelopCardData(cardNo).developSkill;
        foreach (Duel_Develop.Skill current in developSkill)
        {
            switch (current)
            {
                case Duel_Develop.Skill.Win4Score:
                    this.score += 4;
                    break;
                case Duel_Develop.Skill.Win7Score:
                    this.score += 7;
                    break;
                case Duel_Develop.Skill.Win6Gold:
                    this.rGold += 6;
                    break;
                case Duel_Develop.Skill.OneSpecialScience:
                    if (this.ownScience != null)
                    {
                        // Uses Dictionary.Add, so key 0 must not already be present; otherwise Add
                        // throws ArgumentException.
                        this.ownScience.Add(0, 1);
                    }
                    break;
            }
        }
    }

    public void AddChainFlag(int chain)
    {
        if (chain == -1)
        {
            return;
        }
        this.chainFlag.Add(chain);
    }

    /// <summary>
    /// The list for a card type is created on its first card, and later cards of that type are
    /// appended to it.
    /// </summary>
    public void AddEarCardInfo(int cardType, int cardID)
    {
        if (this.earCards.ContainsKey(cardType))
        {
            this.earCards[cardType].Add(cardID);
        }
        else
        {
            List<int> list = new List<int>();
            list.Add(cardID);
            this.earCards.Add(cardType, list);
        }
    }

    /// <summary>
    /// Registers each number once as unbuilt, with foundation -1. Numbers that are already present,
    /// including repeats within cardNos, are skipped, so an existing entry keeps its built state.
    /// </summary>
    public void AddWonderCardsInfo(int[] cardNos)
    {
        if (cardNos == null || cardNos.Length == 0)
        {
            return;
        }
        int[] array = cardNos;
        for (int i = 0; i < array.Length; i++)
        {
            int num = array[i];
            if (!this.wonders.ContainsKey(num))
            {
                Duel_WonderCardBean duel_WonderCardBean = new Duel_WonderCardBean();
                duel_WonderCardBean.cardNo = num;
                duel_WonderCardBean.isBuilt = false;
                duel_WonderCardBean.foundation = -1;
                this.wonders.Add(num, duel_WonderCardBean);
            }
        }
    }

    /// <summary>
    /// Linear search over the owned develop card numbers.
    /// </summary>
    public bool HasDevelopCard(int targetDevelopID)
    {
        if (this.ownDevelop != null)
        {
            foreach (int current in this.ownDevelop)
            {
                if (current == targetDevelopID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Zero or negative numbers are ignored, and only wonders already registered by
    /// AddWonderCardsInfo are updated. An unknown cardNo changes nothing.
    /// </summary>
    public void BuildWonderCardFinished(int cardNo, int foundationNo)
    {
        if (cardNo <= 0 || foundationNo <= 0)
        {
            return;
        }
        if (this.wonders.ContainsKey(cardNo) && this.wonders[cardNo] != null)
        {
            this.wonders[cardNo].cardNo = cardNo;
            this.wonders[cardNo].isBuilt = true;
            this.wonders[cardNo].foundation = foundationNo;
        }
    }
}

/// <summary>
/// Holds one count-and-price slot for each of the five resources. The slots are created here, so
/// callers can write into them directly.
/// </summary>
public class Duel_ResourceBean
{
    public Duel_ResourceInfo rsChina = new Duel_ResourceInfo();

    public Duel_ResourceInfo rsSilk = new Duel_ResourceInfo();

    public Duel_ResourceInfo rsClay = new Duel_ResourceInfo();

    public Duel_ResourceInfo rsWood = new Duel_ResourceInfo();

    public Duel_ResourceInfo rsStone = new Duel_ResourceInfo();

    public Duel_ResourceBean()
    {
    }

    /// <summary>
    /// Counts the codes the same way AddTempResources does. The prices stay at the default of 2,
    /// and codes outside 1 to 5 are ignored.
    /// </summary>
    public Duel_ResourceBean(int[] resources)
    {
        if (resources != null)
        {
            int[] array = resources;
            for (int i = 0; i < array.Length; i++)
            {
                int num = array[i];
                switch (num)
                {
                    case 1:
                        this.rsStone.resourceNum++;
                        break;
                    case 2:
                        this.rsClay.resourceNum++;
                        break;
                    case 3:
                        this.rsWood.resourceNum++;
                        break;
                    case 4:
                        this.rsChina.resourceNum++;
                        break;
                    case 5:
                        this.rsSilk.resourceNum++;
                        break;
                }
            }
        }
    }

    public class Duel_ResourceInfo
    {
        /// <summary>
        /// -1 unless set through the three-argument constructor.
        /// </summary>
        public int ID = -1;

        public int resourceNum;

        /// <summary>
        /// Defaults to 2, the base price that RemoveResources lowers prices back to.
        /// </summary>
        public int resourcePrice = 2;

        public Duel_ResourceInfo()
        {
        }

        public Duel_ResourceInfo(int ID, int resourceNum, int resourcePrice)
        {
            this.ID = ID;
            this.resourceNum = resourceNum;
            this.resourcePrice = resourcePrice;
        }
    }
}

public class Duel_WonderCardBean
{
    public int cardNo;

    public bool isBuilt;

    /// <summary>
    /// -1 until BuildWonderCardFinished sets a positive foundation number.
    /// </summary>
    public int foundation;
}

public class Duel_BuildCardResourece
{
    public int silk;

    public int china;

    public int wood;

    public int clay;

    public int stone;

    public void InitData()
    {
        this.china = 0;
        this.silk = 0;
        this.clay = 0;
        this.stone = 0;
        this.wood = 0;
    }

    /// <summary>
    /// Puts all five counts on one line.
    /// </summary>
    public string ToStrig()
    {
        return "Duel_BuildCardResourece =  silk = " + this.silk + " china = " + this.china + " wood = " + this.wood + " clay = " + this.clay + " stone = " + this.stone;
    }
}

public class Duel_GameOverData
{
    public List<Duel_GameOverPlayerInfo> playerlist;

    public int winner;

    public int winType;

    public class Duel_GameOverPlayerInfo
    {
        public int playerId;

        public int score;

        public int addExp;

        public int addGold;

        public int addStanding;

        /// <summary>
        /// Zeroes every field except playerId.
        /// </summary>
        public void InitData()
        {
            this.score = 0;
            this.addExp = 0;
            this.addGold = 0;
            this.addStanding = 0;
        }
    }
}

public class Duel_GameRestoreData
{
    public int playerId;

    public int resumeType;

    public int currentPlayerId;

    public Duel_RestoreTableData data;

    public class Duel_RestoreTableData
    {
        public int earAge;

        public int conflictIndicator;

        public List<Duel_RestorePlayerInfo> players;

        public int[] eraGameTable;

        public int[] activeDevelop;

        public int[] abandonDevelop;

        public int[] wonders;

        public int[] develops;

        public int[] abandonEra;

        public int turn;

        public Duel_RestoreAction action = new Duel_RestoreAction();
    }

    public class Duel_RestorePlayerInfo
    {
        public int playerId;

        public int rGold;

        public int score;

        public int forcePoint;

        public List<int> ownChainSign = new List<int>();

        public List<int> ownDevelop = new List<int>();

        /// <summary>
        /// Keyed by string, unlike Duel_PlayerInfo.ownScience, which is keyed by int, so keys must
        /// be converted between the two.
        /// </summary>
        public Dictionary<string, int> ownScience = new Dictionary<string, int>();

        public Duel_RestoreResourceBean resource = new Duel_RestoreResourceBean();

        public Duel_RestoreResourceBean resFixedCost = new Duel_RestoreResourceBean();

        public List<Duel_RestoreResourceBean> tempResource = new List<Duel_RestoreResourceBean>();

        /// <summary>
        /// Keyed by string, unlike the int keys of Duel_PlayerInfo.earCards.
        /// </summary>
        public Dictionary<string, List<int>> earCards = new Dictionary<string, List<int>>();

        /// <summary>
        /// A list rather than the dictionary Duel_PlayerInfo uses. Each bean carries its own cardNo
        /// to rebuild the keys.
        /// </summary>
        public List<Duel_WonderCardBean> wonders = new List<Duel_WonderCardBean>();

        public int[] militaryGoldPunishment;
    }

    /// <summary>
    /// Counts only; unlike Duel_ResourceBean, it holds no prices.
    /// </summary>
    public class Duel_RestoreResourceBean
    {
        public int china;

        public int silk;

        public int clay;

        public int wood;

        public int stone;
    }

    public class Duel_RestoreAction
    {
        public int actionType;

        public int[] develop;

        public int from;

        public int[] abandonEra;

        public int[] rivalCards;

        public int rivalId;

        public int abandonType;
    }
}

public class Duel_TableGameData
{
    public int earAge;

    public int conflictIndicator;

    public int[] eraGameTable;
    public List<int> abandonEra = new List<int>();

    public int[] activeDevelop;

    public int[] abandonDevelop;
    
    /// <summary>
    /// Positive changes move the indicator toward the local player and negative ones toward the
    /// opponent. An era card played by a player holding the Military develop card adds 1 to
    /// conflictNum and to that player's forcePoint. Example: the indicator is 0 and the opponent
    /// plays an era card with conflict 2 while holding Military, so conflictNum becomes 3 and the
    /// indicator -3. Returns the new value. playerId must resolve to a player.
    /// </summary>
    public int UpdateConflictIndicator(int playerId, int conflictNum, bool isEraCard)
    {
        Duel_PlayerInfo playerInfoById = Duel_Game.Instance().GetPlayerInfoById(playerId);
        Duel_PlayerInfo selfPlayerInfo = Duel_Game.Instance().GetSelfPlayerInfo();
        if (playerInfoById.HasDevelopCard(Duel_Develop.ID.Military) && isEraCard)
        {
            conflictNum++;
            playerInfoById.forcePoint++;
        }
        if (selfPlayerInfo.playerId == playerId)
        {
            this.conflictIndicator += conflictNum;
        }
        else
        {
            this.conflictIndicator -= conflictNum;
        }
        return this.conflictIndicator;
    }
}

public class Duel_Element_Type
{
    public const int EraCard_Gray = 1;

    public const int EraCard_Brown = 2;

    public const int EraCard_Yellow = 3;

    public const int EraCard_Red = 4;

    public const int EraCard_Green = 5;

    public const int EraCard_Blue = 6;

    public const int EraCard_Purple = 7;

    public const int Wonder = 8;

    public const int Gold = 9;
}

/// <summary>
/// These codes are the values in every resource array and resource switch in this file; codes
/// outside 1 to 5 are ignored there.
/// </summary>
public class Duel_Resource
{
    public const int STONE = 1;

    public const int CLAY = 2;

    public const int WOOD = 3;

    public const int CHINA = 4;

    public const int SILK = 5;
}


#endregion OK

#region 宏类

/// <summary>
/// Field-name constants for message bodies. Each value is the key itself, so changing a value
/// changes the name read or written under it.
/// </summary>
public class Duel_BodyData
{
    //公共参数

    // 错误码
    public const string code = "code";
    // 内容
    public const string body = "body";
    // 玩家ID
    public const string playerId = "playerId";
    // 是否从服务器
    public const string fromserver = "fromserver";
    /// <summary>
    /// Same names as the wonders, develops and turn fields of Duel_RestoreTableData.
    /// </summary>
    public const string wonders = "wonders";
    public const string develops = "develops";
    public const string turn = "turn";

    // 确认状态
    public const string confirmId = "confirmId";


    // 上线游戏信息

    /// 时代
    public const string eraAge = "eraAge";
    /// 冲突指示物
    public const string conflictIndicator = "conflictIndicator";
    /// 时代卡
    public const string eraData = "eraData";

    // 上线中可选属性

    /// 玩家ID
    public const string from = "from";
    /// 发展卡
    public const string develop = "develop";
    /// 要购买的资源
    public const string wanted = "wanted";
    /// 购买资源所需的钱
    public const string costGold = "costGold";
    /// 丢弃的时代卡
    public const string abandonEra = "abandonEra";
    /// 建造奇观时，所选取的奇观编号
    public const string cardNo = "cardNo";
    /// 建造奇观时，时代卡编号
    public const string eraCard = "eraCard";
    /// 建造奇观时，奇观编号
    public const string wonderCard = "wonderCard";
    /// 建造或丢弃时代卡
    public const string actionType = "actionType";
    /// 对手卡
    public const string rivalId = "rivalId";
    /// 该时代卡是从奇观处丢弃，还是从信物处丢弃标记（区分图片显示）
    public const string abandonType = "abandonType";
    
    public const string choiceOne = "choiceOne";

    // 断线重连信息
    /// 时代卡
    public const string cards = "cards";

    // 战斗请求    发送[战斗请求来自]     接受请求  [战斗]
    public const string startType = "startType";

    public const string action = "action";

    public const string playerlist = "playerlist";

    //战斗可选玩家手牌
    public const string rivalCards = "rivalCards";

    /// 错误信息
    public const string errorCode = "errorCode";
}

/**
 * 冲突失败后，该失金多少
 */
public class Duel_WarData
{
    /// <summary>
    /// InitData copies these values, in this order, into Duel_PlayerInfo.militaryGoldPunishment.
    /// </summary>
    public const int LOSED_GOLD_ZERO = 0;
    public const int LOSED_GOLD_TWO = 2;
    public const int LOSED_GOLD_FIVE = 5;
}

/**
 * 橙色时代卡一些特殊数据说明
 */
public class Duel_ORResourceUsedType
{
    // 可作为任意资源
    public const int TYPE_ALL = 0;

    // 可用于竞标奇迹卡
    public const int TYPE_WONDER = 1;

    // 可用于竞标蓝色时代卡
    public const int TYPE_EraCard_Blue = 2;
}
#endregion

#region 发展相关实体

public class Duel_Develop
{
    /// <summary>
    /// The values are positional, from 0 (Win6Gold) to 10. Inserting or reordering members changes
    /// the number of every later member.
    /// </summary>
    public enum Skill
    {
        Win6Gold,//获得6金
        Win4Score,//获得4分
        Win7Score,//获得7分
        BuildWonderLessTwoResources,//任意一次建造奇观时减少2分资源
        OppoGoldForResourceToYou,//对手向你购买资源的所有金额给你
        OneSpecialScience,//增加数理石头
        BuildBlueCardLessTwoResources,//建造蓝色时代卡时减少2分资源
        GameOverWin3ScorePerScience,//结算时每有一种科技获得3分
        ConflictExtraOne,//每次冲突获胜额外得一
        BuildWonderOnceMore,//每回合可额外建造一次奇观
        ChainBuildEraCardWin4Gold//连锁建造获得4金
    }

    public class ID
    {
        /// <summary>
        /// Develop card numbers run from 401 to 410; UpdateConflictIndicator checks Military
        /// through HasDevelopCard.
        /// </summary>
        public const int Farm = 401;//农林
        public const int Civil = 402;//土木
        public const int Business = 403;//商业
        public const int Law = 404;//律法
        public const int Craft = 405;//工艺
        public const int Math = 406;//数理
        public const int Food = 407;//美食
        public const int Military = 408;//军事
        public const int Religion = 409;//宗教
        public const int Capital = 410;//都城
    }
    //发展卡
    public class Name
    {
        public const string Farm = "农林";//农林
        public const string Civil = "土木";//土木
        public const string Business = "商业";//商业
        public const string Law = "律法";//律法
        public const string Craft = "工艺";//工艺
        public const string Math = "数理";//数理
        public const string Food = "美食";//美食
        public const string Military = "军事";//军事
        public const string Religion = "宗教";//宗教
        public const string Capital = "都城";//都城
    }

}
public class Duel_Science
{


    public class ID
    {
        /// <summary>
        /// Special is the key that AddDevelopCard writes for OneSpecialScience. AddScience treats
        /// -1 as "none", so -1 is not used as an ID.
        /// </summary>
        public const int Special = 0;//特殊
        public const int University = 1;//数理
        public const int Luban = 2;//工艺
        public const int Tianwen = 3;//天文
        public const int Wheel = 4;//轮子
        public const int Rigui = 5;//日圭
        public const int Danlu = 6;//炼制
    }
}
#endregion
