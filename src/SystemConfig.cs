/*
 * Plain data holder of version, update, share and notification fields, with no logic.
 */
using UnityEngine;

public class SystemConfig
{
    public int version;
    public string updateurl;
    public string ruleintroduceurl;
    public int istest;
    public int forceupdate;
    public string updatemessage;
    public string shareurl;
    public string notification;
    public string shareimgurl;
}
