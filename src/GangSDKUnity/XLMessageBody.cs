/*
 * Plain record of one message's fields, with no behaviour of its own.
 */
using UnityEngine;

namespace GangSDKUnity{
	public class XLMessageBody
	{
		public int id;
    public string message;
    public int consortiaid;
    public long createtime;
    public int channeltype;
    public int messagetype;
    public string nickname;
	}
}
