using System.Collections.Generic;
using LitJson;
using Manila;

/// <summary>
/// Sends the player's Manila actions to the room. Each goes out with the code of the server message
/// that reports it done and the same body keys, plus the sender's seatnum and userid.
/// </summary>
public class NetSendMsgManila
{
	/// <summary>
	/// 请求恢复数据 (the server answers with a data sync)
	/// </summary>
	public void Send_RequestRecover()
	{
		JsonData sendbody = new JsonData();
		SendRoomMessage(sendbody, Protocol.TYPE_MNL_GAME_SYNDATA);
	}

	/// <summary>
	/// 董事长竞投出价; isskip gives up the bid.
	/// </summary>
	public void Send_BidDirectorPlayerFinish(int price, bool isskip)
	{
		JsonData sendbody = new JsonData();
		sendbody["price"] = price;
		sendbody["isskip"] = isskip;
		SendRoomMessage(sendbody, Protocol.TYPE_MNL_BID_DIRECTOR_FINISH);
	}

	/// <summary>
	/// 购买股票; flag is the stock bought, -1 with isskip when nothing is bought.
	/// </summary>
	public void Send_BuyStockComplete(int flag, bool isskip)
	{
		JsonData sendbody = new JsonData();
		sendbody["flag"] = flag;
		sendbody["isskip"] = isskip;
		SendRoomMessage(sendbody, Protocol.TYPE_MNL_BUY_STOCK_COMPLETE);
	}

	/// <summary>
	/// 选择上船的货物
	/// </summary>
	public void Send_SelectStockComplete(int[] goods)
	{
		JsonData sendbody = new JsonData();
		sendbody["goods"] = ToJsonData(goods);
		SendRoomMessage(sendbody, Protocol.TYPE_MNL_SELECT_STOCK_COMPLETE);
	}

	/// <summary>
	/// 设置船只起始位置
	/// </summary>
	public void Send_SetShipPointComplete(int[] steps)
	{
		JsonData sendbody = new JsonData();
		sendbody["steps"] = ToJsonData(steps);
		SendRoomMessage(sendbody, Protocol.TYPE_MNL_SET_SHIP_POINT_COMPLETE);
	}

	/// <summary>
	/// 放置仆从; position is the RedCostButton ID, costcoin its price; isskip skips the placement.
	/// </summary>
	public void Send_PutPartnerComplete(int position, int costcoin, bool isskip)
	{
		JsonData sendbody = new JsonData();
		sendbody["position"] = position;
		sendbody["costcoin"] = costcoin;
		sendbody["isskip"] = isskip;
		SendRoomMessage(sendbody, Protocol.TYPE_MNL_PUT_PARTNER_COMPLETE);
	}

	/// <summary>
	/// 抵押股票贷款; each entry is a stock flag and a share count.
	/// </summary>
	public void Send_LoanStart(List<StockData> stocks)
	{
		JsonData sendbody = new JsonData();
		sendbody["stocks"] = ToJsonData(stocks);
		SendRoomMessage(sendbody, Protocol.TYPE_MNL_LOAN_START);
	}

	/// <summary>
	/// 领航员移动船; position is the navigator's slot, steps the signed move per ship.
	/// </summary>
	public void Send_NavigatorMoveShipComplete(int position, int[] steps)
	{
		JsonData sendbody = new JsonData();
		sendbody["position"] = position;
		sendbody["steps"] = ToJsonData(steps);
		SendRoomMessage(sendbody, Protocol.TYPE_MNL_NAVIGATOR_MOVESHIP_COMPLETE);
	}

	/// <summary>
	/// 海盗登船; toposition is the ship seat taken, -1 with isboarding false when not boarding.
	/// </summary>
	public void Send_PirateBoardComplete(int position, int toposition, bool isboarding)
	{
		JsonData sendbody = new JsonData();
		sendbody["position"] = position;
		sendbody["toposition"] = toposition;
		sendbody["isboarding"] = isboarding;
		SendRoomMessage(sendbody, Protocol.TYPE_MNL_PIRATE_BOARDCOMPLETE);
	}

	/// <summary>
	/// 海盗抢劫; ships maps each ship id (as a string) to whether it is robbed.
	/// </summary>
	public void Send_PirateRobberyComplete(Dictionary<string, bool> ships)
	{
		JsonData sendbody = new JsonData();
		sendbody["ships"] = ToJsonData(ships);
		SendRoomMessage(sendbody, Protocol.TYPE_MNL_PIRATE_ROBBERYCOMPLETE);
	}

	private JsonData ToJsonData(object value)
	{
		return JsonMapper.ToObject(JsonMapper.ToJson(value));
	}

	private void SendRoomMessage(JsonData sendbody, int code)
	{
		sendbody["seatnum"] = MNL_MainGame.GetUserselfSeatnum();
		sendbody["userid"] = NetManager.Instance().userData.userid;

		JsonData data = new JsonData();
		data["code"] = code;
		// The body goes as a JSON string inside the envelope, as the server's messages do.
		data["body"] = JsonMapper.ToJson(sendbody);
		data["fromserver"] = false;

		NetManager.Instance().SendMsgByRoom(JsonMapper.ToJson(data));
	}
}
