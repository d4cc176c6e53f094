/*
 * Holds the deck as a list of card IDs with a draw cursor, plus static helpers for reading IDs.
 * Colour cards are 0–51, thirteen per colour, and 52 and 53 are the two wild kinds. GenerateCards
 * builds and shuffles a full deck. DrawOneCard moves nIndex forward and, on taking the last card,
 * rebuilds the list through ShuffleCards. ClearCardIDList and PushOneCardFromServer let the list
 * be filled one ID at a time instead, and CouldCastCard checks a card against the controller's
 * face-up card and chosen colour.
 */
using System.Collections.Generic;
using UnityEngine;

/*
	标题：    Uno_Data.cs
	功能：    Uno 卡牌游戏的数据
*/

public class Uno_Data
{
    /// <summary>
    /// Values 0–3 double as colour indices. GetCardColor returns 4 for ID 52 and 5 for ID 53.
    /// </summary>
    public enum CardType
	{
		eBlue = 0,		// 蓝色
		eGreen,			// 绿
		eRed,
		eYellow,
		eGeneral,		// 万能
		eKing,			// 万能
	}

	public enum CardEffect
	{
		eDraw2 = 0,		// 从牌堆中抽2张牌
		eDraw4,			// 从牌堆中抽4张牌
		eDraw6,			// 从牌堆中抽6张牌
		eSkip,			// 跳过下家出牌
		eUno,			// UNO标识
		eNoUno			// 取消UNO标识
	}

    /// <summary>
    /// id / 13 gives the colour and id % 13 the face. For example, 37 is red (2) with face 11,
    /// Reverse.
    /// </summary>
    public const int MAX_CARD_NUM = 13;
    public const int DRAW2SKIP_NUM = 10;
	public const int REVERSE_NUM = 11;
    public const int SKIP_NUM = 12;
    public const int CARDID_KING = 53;
    public const int CARDID_GENERAL = 52;

    /// <summary>
    /// Position of the last card drawn; -1 means nothing has been drawn yet.
    /// </summary>
    private int nIndex;
	private List<int> cardIDList = new List<int>();

	// 每种颜色 0 - 9, 10 Draw2 | 11 Reverse | 12 Skip
	// 万能  52 | 鬼牌  53
    public static string GetColorString(int color)
    {
        switch((CardType)color)
        {
                case CardType.eBlue :
                    return "蓝色";
                case CardType.eGreen:
                    return "绿色";
                case CardType.eRed:
                    return "红色";
                case CardType.eYellow:
                    return "黄色";
        }
        return "";
    }
	
    // 参数范围已经判定过是 物理牌库范围内
	public static int GetCardColor(int nCardID)
	{
		if (nCardID < CARDID_GENERAL)
		{
			// 卡牌颜色都跟普通卡牌的颜色保持一致 color = id / 13
			return (nCardID / MAX_CARD_NUM);
		}
		else if (nCardID == CARDID_GENERAL)
		{
			return (int)CardType.eGeneral;
		}
		else if (nCardID == CARDID_KING)
		{
			return (int)CardType.eKing;
		}
		// IDs above 53 give -1, and CouldCastCard rejects -1.
		return -1;
	}

	private void InitCardIDList(List<int> list)
	{
		// Builds 108 IDs: each colour gets one 0 and two each of 1–12 (100 in total), then four
		// 52s and four 53s follow.
		list.Clear();

		// 普通牌
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < MAX_CARD_NUM; j++)
			{
				list.Add(i * MAX_CARD_NUM + j);
				// 除 0 以外的牌有两份
				if (j != 0)
				{
					list.Add(i * MAX_CARD_NUM + j);
				}
			}
		}
		// 万能牌
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				list.Add(CARDID_GENERAL + i);
			}
		}
	}

	// 将牌堆中的牌随机打乱
	private void RandomCards()
	{
		int nRandomIndex = 0;
		int nTemp = 0;
		int n = cardIDList.Count;
		for (int i = 0; i < n; i++)
		{
			// Swaps each slot with a position picked from the whole list. Random.Range with int
			// arguments excludes n.
			nRandomIndex = Random.Range(0, n);
			nTemp = cardIDList[i];
			cardIDList[i] = cardIDList[nRandomIndex];
			cardIDList[nRandomIndex] = nTemp;
		}
	}

	private void InitRemainCards()
	{
		List<int> tmpList = new List<int>();
		InitCardIDList(tmpList);
        List<Uno_Player> players = Uno_GameController.Instance().GetPlayerList();
        for(int i = 0; i < players.Count; i++)
        {
            // Each player's ClearCardInHeap receives the fresh full list before the list is
            // adopted.
            players[i].ClearCardInHeap(tmpList);
        }
        cardIDList.Clear();
        cardIDList = tmpList;
	}

	public void GenerateCards()
	{
        nIndex = -1;
		InitCardIDList(cardIDList);
		RandomCards();
	}

	public void ShuffleCards()
	{
        nIndex = -1;
		InitRemainCards();
		RandomCards();
	}

	public int GetFirstRevealCardID(int playerCount)
	{
		// The slot just past the dealt hands; for example, 4 players with a deal count of 7 give
		// 28.
		int index = playerCount * Uno_GameController.Instance().dealCardCount;
		// A wild card here is swapped with the first later non-wild card. If there is none, the
		// slot is left as it is.
		if (cardIDList[index] == CARDID_GENERAL || cardIDList[index] == CARDID_KING)
		{
			// 万能牌不能作为初始牌
			for (int i = index + 1; i < cardIDList.Count; i++)
			{
				if (cardIDList[i] != CARDID_GENERAL && cardIDList[i] != CARDID_KING)
				{
					// 替换这两张牌
					int nTemp = cardIDList[i];
					cardIDList[i] = cardIDList[index];
					cardIDList[index] = nTemp;
					break;
				}
			}
		}
		// Returns the next draw, which is that slot only when exactly index cards have been drawn
		// since the deck was built.
		return DrawOneCard();
	}

	public int DrawOneCard()
	{
		int nResult = -1;
		// The count reported below is Count - nIndex - 1; for example, 108 cards with nIndex 27
		// leaves 80.
		nIndex++;
		// Past the end of the list the result stays -1.
		if (nIndex < cardIDList.Count)
		{
			nResult = cardIDList[nIndex];
		}

        // After the last card is taken, the deck is rebuilt with nIndex at -1. The drawn card and
        // the face-up card are each removed once from the new list, and nResult is still returned.
        if (nIndex == cardIDList.Count - 1)
        {
            ShuffleCards();
            cardIDList.Remove(nResult);
            cardIDList.Remove(Uno_GameController.Instance().curRevealCardID);
        }

        // 刷新牌堆
        Uno_GameController.Instance().RefreshRemainCardCount(cardIDList.Count - nIndex - 1);
		return nResult;
	}

    public void ClearCardIDList()
    {
        nIndex = -1;
        cardIDList.Clear();
    }

    /// <summary>
    /// Appends in arrival order and leaves nIndex alone, so after ClearCardIDList draws start from
    /// the first pushed ID.
    /// </summary>
    public void PushOneCardFromServer(int cardID)
    {
        cardIDList.Add(cardID);
    }

	/// <summary>
	/// When the face-up card is wild, a card passes if its colour equals onlyColor or it is wild
	/// itself. Otherwise it passes on the same colour, the same face (id % 13) or being wild. For
	/// example, face-up 30 (red 4) accepts 4 (blue 4).
	/// </summary>
	public bool CouldCastCard(int cardID)
	{
		int nRevealCardID = Uno_GameController.Instance().curRevealCardID;
		int v1 = GetCardColor(nRevealCardID);
		int v2 = GetCardColor(cardID);
		// 判断具体是什么牌与 Uno 无关
		if (v1 != -1 && v2 != -1)
		{
			// 当前牌是万能牌
			if (v1 == (int)CardType.eGeneral || v1 == (int)CardType.eKing)
			{
                if(Uno_GameController.Instance().onlyColor == v2)
                {
                    return true;
                }
				if (v2 == (int)CardType.eGeneral || v2 == (int)CardType.eKing)
				{
					return true;
				}
			}
			else
			{
				// 当前牌同色
				if (v1 == v2)
				{
					return true;
				}
				// 当前牌同数字
				if (nRevealCardID % MAX_CARD_NUM == cardID % MAX_CARD_NUM)
				{
					return true;
				}
                // 万能牌
                if (v2 == (int)CardType.eGeneral || v2 == (int)CardType.eKing)
                {
                    return true;
                }
			}
		}
		return false;
	}

	/// <summary>
	/// Builds a readable label, for example "card ID: 37, &gt;&gt; eRed, Reverse" for 37. IDs above
	/// 53 get the wrong-ID message.
	/// </summary>
	public static string DebugCardID(int cardID)
	{
		string str = "";
		if (cardID < CARDID_GENERAL)
		{
			int n = cardID % MAX_CARD_NUM;
			int color = GetCardColor(cardID);
            // 0-9
            if (0 <= n && n <= 9)
            {
                str = string.Format("card ID: {0}, >> {1}, {2}", cardID, (CardType)color, n);
            }
			else if (n == DRAW2SKIP_NUM)
			{
				str = string.Format("card ID: {0}, >> {1}, {2}", cardID, (CardType)color, "Draw2");
			}
			else if (n == REVERSE_NUM)
			{
				str = string.Format("card ID: {0}, >> {1}, {2}", cardID, (CardType)color, "Reverse");
			}
			else if (n == SKIP_NUM)
			{
				str = string.Format("card ID: {0}, >> {1}, {2}", cardID, (CardType)color, "Skip");
			}
		}
		else if (cardID == CARDID_GENERAL)
		{
			str = string.Format("card ID: {0}, >> {1}", cardID, "General");
		}
		else if (cardID == CARDID_KING)
		{
			str = string.Format("card ID: {0}, >> {1}", cardID, "King");
		}
		else
		{
			str = string.Format("Card ID is wrong : {0}", cardID);
		}

		return str;
	}
}
