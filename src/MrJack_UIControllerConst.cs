/// <summary>
/// Message names sent to and from the server, along with shared UI strings. The string values must
/// match the server's exactly.
/// </summary>
public class MrJack_UIControllerConst {

    /// <summary>
    /// Debug switches, readonly rather than const so they can be toggled without constant folding.
    /// </summary>
    public static readonly bool DEBUG_FPS = false;
    public static readonly bool DEBUG_PING = false;

    /// <summary>
    /// 进入房间
    /// </summary>
    public const string Join_room = "join_room";
    /// <summary>
    /// 离开房间
    /// </summary>
    public const string Leave_room = "leave_room";
    /// <summary>
    /// 玩家准备
    /// </summary>
    public const string Player_ready = "player_ready";
    /// <summary>
    /// 准备状态广播
    /// </summary>
    public const string Ready_status = "readystatus";
    /// <summary>
    /// 游戏开始了
    /// </summary>
    public const string Start_game = "startgame";
    /// <summary>
    /// 系统分配角色
    /// </summary>
    public const string Allocation_role = "allocation_role";
    /// <summary>
    /// 系统广播角色
    /// </summary>
    public const string Role_kind = "role_kind";
    /// <summary>
    /// 广播杰克的牌
    /// </summary>
    public const string Jack_cards = "jack_cards";
    /// <summary>
    /// 系统分配卡牌
    /// </summary>
    public const string System_allocation_card = "system_allocation_card";
    /// <summary>
    /// 【杰克选牌】给杰克4张需要选择的牌
    /// </summary>
    public const string Jack_choose_card = "jack_choose_card";
    /// <summary>
    /// 客户端广播【警探】或【杰克】已经选择的牌
    /// </summary>
    public const string Player_choosed_card = "player_choosed_card";
    /// <summary>
    /// 结束本回合
    /// </summary>
    public const string EndRound = "end_round";
    /// <summary>
    /// 广播人物移动
    /// </summary>
    public const string Move_chess = "move_chess";
    /// <summary>
    /// 【侦探】搜索路径
    /// </summary>
    public const string Search_route = "search_route";
    /// <summary>
    /// 【麦考伊福尔摩斯】广播要展示给玩家4张无辜市民的牌
    /// </summary>
    public const string Holmes_show_innocent_list = "holmes_show_innocent_list";
    /// <summary>
    /// 【麦考伊福尔摩斯】选择无辜市民
    /// </summary>
    public const string Holmes_choose_innocent = "holmes_choose_innocent";
    /// <summary>
    /// 【克拉格沙】交换角色
    /// </summary>
    public const string Gull_exchange = "gull_exchange";
    /// <summary>
    /// 【麦考伊福尔摩斯】【米兰尼亚小姐】取消移动
    /// </summary>
    public const string Cancel_move = "cancel_move";
    /// <summary>
    /// 【古德莱夫探长】叫人
    /// </summary>
    public const string Goodlay_call_chess = "goodlay_call_chess";
    /// <summary>
    /// 【古德莱夫探长】广播叫人被调用
    /// </summary>
    public const string Light_goodlay_call = "light_goodlay_call";
    /// <summary>
    /// 【约翰·H.华生医生】旋转9个暴露在外的人物卡
    /// </summary>
    public const string John_H_Waston_rotate = "john_H_Waston_rotate";
    /// <summary>
    /// 【约翰·H.华生医生】广播要展示的人物暴露18种不同供人物卡各转30，60，90度
    /// </summary>
    public const string John_H_Waston_angle_index = "john_H_Waston_angle_index";
    /// <summary>
    /// 某盘结束并发送输赢结果
    /// </summary>
    public const string Game_end = "game_end";
    /// <summary>
    /// 【侦探】返回搜索路径结果
    /// </summary>
    public const string Search_route_result = "search_route_result";
    /// <summary>
    /// 更改密码
    /// </summary>
    public const string Change_password = "change_password";
    /// <summary>
    /// 是否先使用技能
    /// </summary>
    public const string Is_skill_first = "is_skill_first";
    /// <summary>
    /// 房间时间
    /// </summary>
    public const string roomtimer = "roomtimer";
    /// <summary>
    /// 收到警探发起的抓捕杰克消息
    /// </summary>
    public const string Catch_jack = "catch_jack";
    /// <summary>
    /// 游戏人物抓捕结果
    /// </summary>
    public const string Player_give_up = "player_give_up";
    /// <summary>
    /// 嫌疑人列表
    /// </summary>
    public const string Suspect_list = "suspect_list";
    /// <summary>
    /// 杰克暴露状态
    /// </summary>
    public const string Jack_expose = "jack_expose";
    /// <summary>
    /// 请求发牌动作
    /// </summary>
    public const string Gameinfo = "gameinfo";


    /// <summary>
    /// 请求用户信息
    /// </summary>
    public const string Request_userinfo = "request_userinfo";

    /// <summary>
    /// 请求游戏信息
    /// </summary>
    public const string Request_gameinfo = "request_gameinfo";

    /// <summary>
    /// 是否可操作
    /// </summary>
    public const string Canoperate = "canoperate";

    #region 补充电话验证正则表达式

    //中国移动号码
    public const string Yidong_phone_num = "^[1]{1}(([3]{1}[4-9]{1})|([4]{1}[7]{1})|([5]{1}[012789]{1})|([8]{1}[23478]{1})|([9]{1}[89]{1}))[0-9]{8}$";

    //中国联通号码
    public const string Liantong_phone_num = "^[1]{1}(([3]{1}[0-2]{1})|([4]{1}[5]{1})|([5]{1}[56]{1})|([6]{1}[6]{1})|([7]{1}[6]{1})|([8]{1}[56]{1}))[0-9]{8}$";

    //中国电信号码
    public const string Dianxin_phone_num = "^[1]{1}(([3]{1}[3]{1})|([5]{1}[3]{1})|([7]{1}[7]{1})|([8]{1}[019]{1}))[0-9]{8}$";

    /// <summary>
    /// Loose check for 11-digit numbers starting with 1, unlike the carrier-specific patterns
    /// above.
    /// </summary>
    public const string Phone_num = "^[1]{1}[0-9]{10}";

    #endregion

    /// <summary>
    /// 数组的第一个空值（清空）
    /// </summary>
    public const string defaultValue = "defaultValue";

    /// <summary>
    /// 登录用户名
    /// </summary>
    public const string Login_user_name = "login_user_name";
    /// <summary>
    /// 登录密码
    /// </summary>
    public const string Login_password = "login_password";
    /// <summary>
    /// 登录类型：手机登录、用户名登录
    /// </summary>
    public const string Logintype = "logintype";

    /// <summary>
    /// 版本号
    /// </summary>
    public const string versionCode = "versionCode";

    /// <summary>
    /// Unity UI rich-text labels, in which the colour tag sets the text colour.
    /// </summary>
    public const string Jack_richtxt = "<color=#3fe2b8ff>杰克</color>";
    public const string Police_richtxt = "<color=#3096f5ff>警探</color>";
    public const string StartText = "<color=#2edb4fff>游戏中</color>";
    public const string No_StartText = "<color=#ff0000ff>未开始</color>";
    public const string DefaultPassword = "123456";

    #region 表格重用

    /// <summary>
    /// Reuse key for table row cells, which must match the key used when cells are registered.
    /// </summary>
    public const string RowCellReuseIdentifier = "RowCellReuseIdentifier";
    
    #endregion
}
