/*
 * Holds one friend record as seven string fields and converts it to and from a string-keyed
 * dictionary. GangSDK builds one bean per dictionary it finds in the parsed friend-list JSON,
 * whether that JSON is a bare array or an object with a "data" array. It does this by calling
 * init, while toDictionary writes the same seven keys back out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GangSDKUnity {
	public class GangFriendBean {

    public string friendid;
    public string gameuserid;
    public string iconurl;
    public string nickname;
    public string notename;
    public string pinyin;
    public string userid;

    /// <summary>
    /// The result always has exactly seven entries, and any field that was never set appears with a
    /// null value rather than being left out.
    /// </summary>
    public Dictionary<string, object> toDictionary()
    {
      Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
      keyValuePairs.Add("friendid", this.friendid);
      keyValuePairs.Add("gameuserid", this.gameuserid);
      keyValuePairs.Add("iconurl", this.iconurl);
      keyValuePairs.Add("nickname", this.nickname);
      keyValuePairs.Add("notename", this.notename);
      keyValuePairs.Add("pinyin", this.pinyin);
      keyValuePairs.Add("userid", this.userid);
      return keyValuePairs;
    }

    // init
    public void init(Dictionary<string, object> keyValuePairs)
    {
      // An absent key or a null value leaves the field as it was, so re-initialising a reused bean
      // keeps its old values for those keys. Any other value is stored through ToString, so a
      // parsed number 42 becomes "42".
      if (keyValuePairs.ContainsKey("friendid") && keyValuePairs["friendid"] != null)
      {
        this.friendid = keyValuePairs["friendid"].ToString();
      }
      if (keyValuePairs.ContainsKey("gameuserid") && keyValuePairs["gameuserid"] != null)
      {
        this.gameuserid = keyValuePairs["gameuserid"].ToString();
      }
      if (keyValuePairs.ContainsKey("iconurl") && keyValuePairs["iconurl"] != null)
      {
        this.iconurl = keyValuePairs["iconurl"].ToString();
      }
      if (keyValuePairs.ContainsKey("nickname") && keyValuePairs["nickname"] != null)
      {
        this.nickname = keyValuePairs["nickname"].ToString();
      }
      if (keyValuePairs.ContainsKey("notename") && keyValuePairs["notename"] != null)
      {
        this.notename = keyValuePairs["notename"].ToString();
      }
      if (keyValuePairs.ContainsKey("pinyin") && keyValuePairs["pinyin"] != null)
      {
        this.pinyin = keyValuePairs["pinyin"].ToString();
      }
      if (keyValuePairs.ContainsKey("userid") && keyValuePairs["userid"] != null)
      {
        this.userid = keyValuePairs["userid"].ToString();
      }
    }
    
	}
}
