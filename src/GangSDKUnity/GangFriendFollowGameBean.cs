/*
 * Carries two integer ids, writes them out as decimal strings and reads them back by parsing
 * whatever each key holds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GangSDKUnity {
	public class GangFriendFollowGameBean {
    public int gameuserid;
    public int gameid;

    public Dictionary<string, object> toDictionary()
    {
      Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
      // A gameuserid of 7 is stored as the string "7".
      keyValuePairs.Add("gameuserid", "" + this.gameuserid);
      keyValuePairs.Add("gameid", "" + this.gameid);
      
      return keyValuePairs;
    }

    // init
    public void init(Dictionary<string, object> keyValuePairs)
    {
      // A null value becomes "" after concatenation and int.Parse throws on it, as it does on
      // non-numeric or out-of-range text.
      if (keyValuePairs.ContainsKey("gameuserid"))
      {
        this.gameuserid = int.Parse(keyValuePairs["gameuserid"] + "");
      }
      if (keyValuePairs.ContainsKey("gameid"))
      {
        this.gameid = int.Parse(keyValuePairs["gameid"] + "");
      }

    }

    
	}
}
