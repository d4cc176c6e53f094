/*
 * Plain field holder for a VIP offer, with a parallel set of iOS title, icon, cost, days and
 * product id.
 */
using UnityEngine;

public class VIPInfoData
{
    public int id;
    public string title;
    public string iconUrl;
    public int costMoney;
    public int vipDays;
    //------Ios
    public string iostitle;
    public string iosiconUrl;
    public int ioscostMoney;
    public int iosvipDays;
    public string iosproductidnew;//新商品id
    public int index;

}
