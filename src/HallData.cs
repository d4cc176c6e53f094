using UnityEngine;
using DG.Tweening;
using LitJson;

/// <summary>
/// 服务器返回数据格式
/// </summary>
public class HallData
{
    /// <summary>
    /// 状态码
    /// </summary>
    public int result;
    /// <summary>
    /// 消息
    /// </summary>
    public string message;
    /// <summary>
    /// Paging values for list replies, which other replies leave at their defaults.
    /// </summary>
    public int page;
    public int total;
    public int totalPage;

    /// <summary>
    /// 数据实体，类型由客户端自行判断
    /// int
    /// string
    /// long
    /// double
    /// json
    /// </summary>
    public JsonData data;
}
