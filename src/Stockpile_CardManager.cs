/*
 * Serializable data holders for player and card state. The player bean carries money, six
 * stockpile counts and five card lists, and the card bean is a set of plain fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Stockpile_PlayerBean : AlvaraBasePlayerBean
{
    public int money;
    public int playerStockpile1;
    public int playerStockpile2;
    public int playerStockpile3;
    public int playerStockpile4;
    public int playerStockpile5;
    public int playerStockpile6;
    /// <summary>
    /// The card lists start empty, so a newly constructed bean holds no null lists.
    /// </summary>
    public List<Stockpile_CardBean> playerCompanyCards = new List<Stockpile_CardBean>();
    public List<Stockpile_CardBean> playerForecastCards = new List<Stockpile_CardBean>();
    public List<Stockpile_CardBean> playerActionCards = new List<Stockpile_CardBean>();
    public List<Stockpile_CardBean> playerStockCards = new List<Stockpile_CardBean>();
    public List<Stockpile_CardBean> playerStartActionCards = new List<Stockpile_CardBean>();
}

[Serializable]
public class Stockpile_CardBean
{
    public int id;
    public int type;
    public int payNum;
    public int up_down;
    public int company;
    public int forecastType;
    public bool isDouble;
    public bool isBack;
}
