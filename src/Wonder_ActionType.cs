/*
 * Integer codes for the kinds of player action, from none through building, abandoning, and using
 * or giving up a skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class Wonder_ActionType
{
    public const int ACTION_NONE = 0;
    public const int ACTION_BUILD_ERACARD = 1;
    public const int ACTION_BUILD_TRIBECARD = 2;
    public const int ACTION_ABANDON_ERACARD = 3;
    public const int ACTION_USE_SKILL = 4;
    public const int ACTION_GIVE_UP_SKILL = 5;
}
