/*
 * Holds a recent online user's profile fields, wrapped with a selection flag for invite lists.
 */
using UnityEngine;
public class XPRecentOnlineUserBean
{
    public RecentOnlineUserBean bean;
    public bool isSelected;
}
public class RecentOnlineUserBean :UserGameData{
    public int gold;
    public int stone;
    public int meili;
    public string phonenum;
    public string iconurl;
    public string nickname;

}
