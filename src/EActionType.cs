/// <summary>
/// Spice Road action ids (Spice_ActionData.actionid, the Spice_MsgAction numbers): a trader card
/// played from the hand (gain, upgrade or trade spices), a trader card taken from the table, the
/// played cards taken back (rest), a score card taken.
/// </summary>
public enum EActionType
{
	UpgradeTraderCard = Spice_MsgAction.ACTION_DISCARD_TRADER_CARD,	//打出交易卡
	SendTraderCard = Spice_MsgAction.ACTION_PICK_TRADER_CARD,		//拿取交易卡
	PassRound = Spice_MsgAction.ACTION_RECYCLE_TRADER_CARD,			//回收交易卡
	ScoreBuyGold = Spice_MsgAction.ACTION_PICK_SCORE_CARD,			//拿取分数卡
}
