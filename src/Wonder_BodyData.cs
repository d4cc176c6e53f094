/*
 * String constants naming the keys used in message bodies, so every place that reads or writes a
 * message spells each field the same way. Each constant's value is identical to its own name.
 * Renaming a constant in code leaves the key unchanged, but editing its string changes the key for
 * every user at once. Keys such as code, body, userid and timeout all sit together in this one
 * class.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wonder_BodyData
{
    public const string code = "code";
    public const string body = "body";
    public const string userid = "userid";
    public const string tribeCardid = "tribeCardid";
    public const string fromserver = "fromserver";
    public const string tableData = "tableData";
    public const string playerDatas = "playerDatas";
    public const string allPlayerOptions = "allPlayerOptions";
    public const string allPlayerResults = "allPlayerResults";
    public const string isAllComplete = "isAllComplete";
    public const string tribeWarResults = "tribeWarResults";
    public const string playerlist = "playerlist";
    public const string eraAge = "eraAge";
    public const string roundNum = "roundNum";
    public const string actionData = "actionData";
    public const string skillData = "skillData";
    public const string timeout = "timeout";
    public const string gameRecoverData = "gameRecoverData";
    public const string gameSeatNums = "gameSeatNums";
    public const string gameTribeIDs = "gameTribeIDs";
    public const string failedStatusCode = "failedStatusCode";
    public const string surrenderPlayerId = "surrenderPlayerId";
    public const string leftTime = "leftTime";
    public const string dataError = "dataError";
}
