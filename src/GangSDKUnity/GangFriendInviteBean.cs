/*
 * Describes an invite message with text fields, an integer type and a nested extra dictionary.
 * GangSDK.sendMessage turns toDictionary's output into JSON. The received-invite and
 * clicked-invite handlers each fill a new bean through init from parsed JSON.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GangSDKUnity {
	public class GangFriendInviteBean {
    /// <summary>
    /// The text fields start as "", so unless they are assigned null they are never null when
    /// serialized.
    /// </summary>
    public string icon = "";
    public string title = "";
    public string content = "";
    public int type;
    public string alert = "";
    public Dictionary<string, object> extra;
    

    public Dictionary<string, object> toDictionary()
    {
      Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
      keyValuePairs.Add("icon", this.icon);
      keyValuePairs.Add("title", this.title);
      keyValuePairs.Add("content", this.content);
      // The type goes out as a string, so 3 becomes "3", and init parses it back.
      keyValuePairs.Add("type", "" + this.type);
      keyValuePairs.Add("alert", this.alert);
      // Unlike the text fields, extra has no default and may be added as null.
      keyValuePairs.Add("extra", this.extra);

      return keyValuePairs;
    }

    // init
    public void init(Dictionary<string, object> keyValuePairs)
    {
      if (keyValuePairs.ContainsKey("icon") && keyValuePairs["icon"] != null)
      {
        this.icon = keyValuePairs["icon"].ToString();
      }
      if (keyValuePairs.ContainsKey("title") && keyValuePairs["title"] != null)
      {
        this.title = keyValuePairs["title"].ToString();
      }
      if (keyValuePairs.ContainsKey("content") && keyValuePairs["content"] != null)
      {
        this.content = keyValuePairs["content"].ToString();
      }
      if (keyValuePairs.ContainsKey("type") && keyValuePairs["type"] != null)
      {
        // int.Parse throws if the value's text is not an integer within int range.
        this.type = int.Parse(keyValuePairs["type"].ToString());
      }
      if (keyValuePairs.ContainsKey("alert") && keyValuePairs["alert"] != null)
      {
        this.alert = keyValuePairs["alert"].ToString();
      }
      if (keyValuePairs.ContainsKey("extra") && keyValuePairs["extra"] != null)
      {
        // This direct cast throws InvalidCastException if the parsed value is anything other than
        // a Dictionary<string, object>, such as a list.
        this.extra = (Dictionary<string, object>)keyValuePairs["extra"];
      }
    }
    
	}
}
