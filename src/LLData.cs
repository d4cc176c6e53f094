/*
 * Holds the shared game state as a lazily created singleton: player records, card lists, the
 * acting player, and the interaction flags read by the card drag code. Setting NowActionUserid
 * decides whether the local user may act. The rule checks look players up in allPlayerData, count
 * valid targets and decide per card type whether a card may be played at a given player. When a
 * play is refused, they show a message box through LLGame. ResetData drops the instance so the
 * next Instance() call builds a fresh one; the static runMode survives that reset.
 */
using System;
using System.Collections.Generic;


public class LLData {

	
	public List<LLPlayerData> allPlayerData;
	
	public List<int> paiduicards; //牌堆的十六张牌
	public List<int> chupaicards;//一开时的手排
	public int NowActionUserid {
		get { return nowActionUserid; }
		// Interaction opens only when the new actor is the local user and the mode is neither
		// PlayVideo nor Watch. Any other user closes it.
		set {
			if (value == NetManager.Instance().userData.userid)
			{
				if (runMode == LLRunMode.PlayVideo || runMode == LLRunMode.Watch)
				{
					isOpenInteraction = false;
				}
				else {
					isOpenInteraction = true;
				}
				

			}
            else
            {
                isOpenInteraction = false;
            }
            nowActionUserid = value;
		}
	}
	public LLPlayerData NowActionPlayerData {
		// Null when no player record matches, including the initial value of -1.
		get { return Instance().GetPlayerDataWithUserid(Instance().NowActionUserid); }
	}

	
	
	public List<int> removecard;    //放到牌池的牌
	public List<int> removecardfortwo; 
	/// <summary>
	/// 是否是可操作状态
	/// </summary>
	public bool isOpenInteraction;
    /// <summary>
    /// 操作标记
    /// </summary>
    private bool timeoutFlag;
    public bool TimeoutFlag {
        get { return timeoutFlag; }
        set { timeoutFlag = value; }
    }

    /// <summary>
    /// Static, so it is kept across ResetData and can be read without an instance.
    /// </summary>
    public static LLRunMode runMode;

	private static LLData instance;
	private int nowActionUserid = -1;
	public int watchUserid; //第一个观战的人的userid
	public int nextwatchUserid; //记录每个玩家的下个玩家的userid
    public bool isRecoverGame;

    /// <summary>
    /// The first call after ResetData builds a new instance with empty lists, both watch ids at -1
    /// and isRecoverGame false.
    /// </summary>
    public static LLData Instance() {
		if (instance == null) {
			instance = new LLData ();
			instance.Init ();

		}
		return instance;
	}

	private void Init() {


		allPlayerData = new List<LLPlayerData> ();
		paiduicards = new List<int> ();
		chupaicards = new List<int> ();
		removecard = new List<int> ();
		removecardfortwo = new List<int>();

		watchUserid = -1;
		nextwatchUserid = -1;
        isRecoverGame = false;
	}

	public void ResetData() {
		// References to the old instance keep their data; only later Instance() calls see the new
		// one.
		instance = null;
	}

	public LLPlayerData GetPlayerDataWithUserid(int userid) {
		// Linear search that returns the first match, or null.
		foreach (LLPlayerData data in this.allPlayerData) {
			if (data.userid == userid) {
				return data;
			}
		}
		return null;
	}

	public static int GetPlayerIndex(int userid) {
		int index = NetManager.Instance().userData.roomMemberDataList.FindIndex(player => player.userid == userid);
		// In AI mode, a user missing from the room list is placed at index 1; in other modes -1
		// means not found.
		if (index == -1 && runMode == LLRunMode.AI)
		{
			return 1;
		}
		else {
			return index;
		}
	}

    /// <summary>
    /// 判断玩家是否可被对其出牌
    /// </summary>
    /// <param name="toUserid"></param>
    public bool IsPlayerCanBeAttack(int toUserid) {
		// An unknown id is refused silently. An out player is refused with a message, checked
		// before protection, and a protected player likewise.
		LLPlayerData attackPlayerData = GetPlayerDataWithUserid(toUserid);
		if (attackPlayerData == null) {
			return false;
		}
		else {
			//出局了
			if (attackPlayerData.playerisout == 1) {
				LLGame.GetLLGameScript().ShowLLMessageBox("不可对已经出局的玩家打出此卡");

				return false;
			}
			else {
				//免疫了
				if (attackPlayerData.playeriswudi == 1) {
					LLGame.GetLLGameScript().ShowLLMessageBox("该玩家被丫鬟守护，不可对该玩家操作");
					return false;
				}

				return true;
			}
		}
	}

    /// <summary>
    /// 查询可被其他玩家对其出牌的玩家数量
    /// </summary>
    /// <returns></returns>
    public int CheckCanAttackPlayerCount() {
		int result = 0;
		// Counts the other players who are still in and not protected; the local user is skipped.
		foreach (LLPlayerData player in allPlayerData) {
			if (NetManager.Instance().CheckIsSelf(player.userid))
			{
				continue;
			}
			if (player.playerisout == 0 && player.playeriswudi == 0) {
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// 根据cardcode判断对玩家是否能打出这张牌
	/// </summary>
	/// <param name="toUserid"></param>
	/// <param name="cardcode"></param>
	/// <returns></returns>
	public bool IsCardCanPlayedOut(int toUserid,int cardcode) {
		// canAttack is evaluated up front for every card, so its message may appear alongside the
		// card's own refusal.
		bool isSelf = NetManager.Instance().CheckIsSelf(toUserid);
		bool canAttack = IsPlayerCanBeAttack(toUserid);
		int canAttackCount = CheckCanAttackPlayerCount();

        
        eLLCardType type = (eLLCardType)cardcode;
		switch (type) {
			case eLLCardType.Guard :
				// Guard, Priest and Baron share one rule. With no valid opponent they may only
				// target oneself; otherwise oneself is refused with a message and an opponent must
				// pass IsPlayerCanBeAttack. For example, if every opponent is out or protected,
				// the count is 0 and only a self target returns true.
				if (canAttackCount == 0)
				{
					if (isSelf)
					{
						return true;
					}
				}
				else {
					if (isSelf)
					{
						LLGame.GetLLGameScript().ShowLLMessageBox("不可对自己打出" + LL_Static_Data.GetCardName(cardcode));
						return false;
					}
					if (canAttack)
					{
						return true;
					}
				}
				break;
			case eLLCardType.Priest :
				if (canAttackCount == 0)
				{
					if (isSelf)
					{
						return true;
					}
				}
				else {
					if (isSelf)
					{
						LLGame.GetLLGameScript().ShowLLMessageBox("不可对自己打出" + LL_Static_Data.GetCardName(cardcode));
						return false;
					}
					if (canAttack)
					{
						return true;
					}
				}
				break;
			case eLLCardType.Baron :
				if (canAttackCount == 0)
				{
					if (isSelf)
					{
						return true;
					}
				}
				else {
					if (isSelf)
					{
						LLGame.GetLLGameScript().ShowLLMessageBox("不可对自己打出" + LL_Static_Data.GetCardName(cardcode));
						return false;
					}
					if (canAttack)
					{
						return true;
					}
				}
				break;
			case eLLCardType.Handmaid :
				// Handmaid may target only oneself.
				if (isSelf)
				{
					return true;
				}
				else {
					LLGame.GetLLGameScript().ShowLLMessageBox("不可对其他玩家打出" + LL_Static_Data.GetCardName(cardcode));
				}
				break;
			case eLLCardType.Prince:
                // The hand checked is the local user's, or watchUserid's in Watch mode; if it
                // holds card code 7, the play is refused.
                int searchid = NetManager.Instance().userData.userid;
                if (LLData.runMode == LLRunMode.Watch)
                {
                    searchid = LLData.Instance().watchUserid;
                }
                if (LLData.Instance().GetPlayerDataWithUserid(searchid).playerhandcard.Contains(7)){
                    LLGame.GetLLGameScript().ShowLLMessageBox("必须打出"+LL_Static_Data.GetCardName(7));
                    return false;
                }

                // Unlike Guard, Prince may target oneself even when opponents are available.
                if (canAttackCount == 0)
				{
					if (isSelf)
					{
						return true;
					}
				}
				else {
					if (canAttack)
					{
						return true;
					}
				}
				break;
			case eLLCardType.King :
                int kingsearchid = NetManager.Instance().userData.userid;
                if (LLData.runMode == LLRunMode.Watch)
                {
                    kingsearchid = LLData.Instance().watchUserid;
                }
                if (LLData.Instance().GetPlayerDataWithUserid(kingsearchid).playerhandcard.Contains(7))
                {
                    LLGame.GetLLGameScript().ShowLLMessageBox("必须打出" + LL_Static_Data.GetCardName(7));
                    return false;
                }
                // King adds the same code-7 check to the Guard rule.
                if (canAttackCount == 0)
				{
					if (isSelf)
					{
						return true;
					}
				}
				else {
					if (isSelf)
					{
						LLGame.GetLLGameScript().ShowLLMessageBox("不可对自己打出" + LL_Static_Data.GetCardName(cardcode));
						return false;
					}
					if (canAttack)
					{
						return true;
					}
				}
				break;
			case eLLCardType.Countess :
				if (isSelf)
				{
					return true;
				}
				else {
					LLGame.GetLLGameScript().ShowLLMessageBox("不可对其他玩家打出" + LL_Static_Data.GetCardName(cardcode));
					return false;
				}
			// Princess is always refused.
			case eLLCardType.Princess :
				LLGame.GetLLGameScript().ShowLLMessageBox("不可以打出" +LL_Static_Data.GetCardName(cardcode) +"，请打出另一张卡");
				return false;
		}
		// Reached by target checks that fail without a message, and by codes outside the listed
		// cases.
		return false;
	}
}
