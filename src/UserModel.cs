using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// 用户模型类
/// </summary>
public class UserModel
{
    /// <summary>
    /// ID
    /// </summary>
    public string userid;

    /// <summary>
    /// 用户名
    /// </summary>
    public string username;


    /// <summary>
    /// 昵称
    /// </summary>
    public string nickname;


    /// <summary>
    /// 头像
    /// </summary>
    public string avatarurl;

    /// <summary>
    /// 等级
    /// </summary>
    public int level;

    /// <summary>
    /// 经验值
    /// </summary>
    public int exp;

    /// <summary>
    /// 总盘数
    /// </summary>
    public int total_game_number;

    /// <summary>
    /// 盗贼胜局
    /// </summary>
    public int win_game_jack;

    /// <summary>
    /// 盗贼败局
    /// </summary>
    public int lose_game_jack;

    /// <summary>
    /// 警探胜局
    /// </summary>
    public int win_game_police;

    /// <summary>
    /// 警探败局
    /// </summary>
    public int lose_game_police;

    /// <summary>
    /// userid starts as an empty string rather than null, so callers can compare it before login
    /// without a null check.
    /// </summary>
    public UserModel() {
        userid = "";
    }
}
