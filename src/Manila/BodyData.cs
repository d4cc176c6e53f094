/*
 * String constants naming the keys of message fields, so code that builds or reads a message uses
 * one shared spelling per field. Each constant's value is exactly its own identifier, so the key
 * sent in a message is the same text as the constant's name.
 */
using UnityEngine;

namespace Manila{
// Message data field
public class BodyData{
	
	public const string code     = "code";
	public const string body     = "body";
	public const string msgType  = "msgType";
	public const string userid   =  "userid";
	public const string seatnum   =  "seatnum";
	public const string isready   =  "isready";
	public const string isonline   =  "isonline";
	
	public const string price   =  "price";
	public const string stockid   =  "stockid";
	public const string position   =  "position";
	public const string toposition   =  "toposition";
	public const string costcoin   =  "costcoin";
	public const string flag   =  "flag";
	public const string nums   =  "nums";
	public const string isskip   =  "isskip";
	public const string isboarding   =  "isboarding";
	public const string steps   =  "steps";
	public const string ships   =  "ships";
	public const string loans   =  "loans";
	public const string fromserver = "fromserver";
	public const string goods = "goods";
	public const string stocks = "stocks";
	public const string timeout = "timeout";
	public const string gameinfo = "gameinfo";
}
}
