/*
 * Builds the fixed card catalogue for the game as plain in-memory lists of Gizmos_CardBean
 * objects, all filled in by the constructor with object initializers. It holds one starting set
 * and three level tiers; ids run from -1 to -4 for the starting set and from 1 to 108 across the
 * tiers, with none repeated. Each card stores its enum values cast to int, so any code reading
 * these fields has to compare against (int)Enum_... values. Each card carries the one skill
 * payload that matches its type: an append bean for Search, an exchange bean for Exchange, an
 * order bean for Order, a build bean for Build, and a colour list for ChooseBall. Nothing is
 * loaded or cached, so a new instance yields fresh, separate card objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 数据文件
/// </summary>
public class Gizmos_Datas
{
    //卡牌数据
    public List<Gizmos_CardBean> cardsStart;//启动卡牌
    /// <summary>
    /// Level 1 tier of 36 cards with ids 1 to 36. Every card here has score 1, payNum 1 and a
    /// payColor equal to its own color. The list is grouped by type: eight Search, eight Exchange,
    /// four Order, eight ChooseBall and eight Build. Within each type group, the four colours Red,
    /// Black, Blue and Yellow each get an equal share.
    /// </summary>
    public List<Gizmos_CardBean> cards1;
    /// <summary>
    /// Level 2 tier of 36 cards with ids 37 to 72. On every card, payNum equals score and payColor
    /// equals color, at either 2 or 3. The list holds four Search, twelve Exchange, four ChooseBall
    /// and sixteen Build cards. For example, id 41 costs two Red and scores 2.
    /// </summary>
    public List<Gizmos_CardBean> cards2;
    /// <summary>
    /// Level 3 tier of 36 cards with ids 73 to 108. Unlike the lower tiers, payNum is not always
    /// equal to score. The four forbid cards (74, 77, 81, 83) score 8 but cost 4. The four Purple
    /// Search cards (84 to 87) cost 7 Purple and set no score at all, so they keep whatever default
    /// Gizmos_CardBean gives. The tier is the only one with two-entry exchange lists and
    /// Purple-coloured cards.
    /// </summary>
    public List<Gizmos_CardBean> cards3;


    /// <summary>
    /// Fills all four lists, with no parameters and no outside input. Each call builds new list and
    /// bean instances, so changing a card on one Gizmos_Datas leaves the cards of another instance
    /// untouched. When adding a card, keep the id unique across all four lists and set the skill
    /// payload that matches its type, as every existing entry does.
    /// </summary>
    public Gizmos_Datas()
    {
        // The four starting cards are identical except for their negative ids -1 to -4, which keep
        // them apart from the positive tier ids. Each is an Order card with skillType None and
        // random1Ball set. Color, score, payColor, payNum and level are never assigned here, so
        // they hold the Gizmos_CardBean defaults. Because they sit outside cards1 to cards3, a
        // lookup over only the tier lists will not find them.
        cardsStart = new List<Gizmos_CardBean>() {
            new Gizmos_CardBean() { id=-1, type=(int)Enum_CardType.Order, skillType = (int)Enum_SkillType.None ,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){ random1Ball = true } },

            new Gizmos_CardBean() { id=-2, type=(int)Enum_CardType.Order, skillType=(int)Enum_SkillType.None ,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){ random1Ball = true } },

            new Gizmos_CardBean() { id=-3, type=(int)Enum_CardType.Order, skillType=(int)Enum_SkillType.None ,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){ random1Ball = true } },

            new Gizmos_CardBean() { id=-4, type=(int)Enum_CardType.Order, skillType=(int)Enum_SkillType.None ,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){ random1Ball = true } },
        };

        // Search ids 1 to 8 alternate per colour. Odd ids use TopCard1_1 and add one ball and one
        // order, while even ids use TopCard1_2 and add one ball and one search. Exchange ids 9 to
        // 16 each hold one entry that turns one ball of fromColor into one Purple; for example, id
        // 9 trades one Blue for one Purple. Order ids 17 to 20 set choose1Ball, whereas the
        // starting cards use random1Ball. ChooseBall ids 21 to 28 carry a one-colour
        // chooseBallSkillToRandomColors list and no skill bean. Build ids 29 to 36 each set
        // exactly one flag: a colour-choose-ball flag on odd ids and a colour-add-1-score flag on
        // even ids.
        cards1 = new List<Gizmos_CardBean>() {
            //红色
            new Gizmos_CardBean() { id=1 , level=1, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Red , score = 1 , payColor=(int)Enum_BallColor.Red, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_1,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addBallNum= 1,addOrderNum=1 } },

            new Gizmos_CardBean() { id=2 , level=1, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Red , score = 1 , payColor=(int)Enum_BallColor.Red, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_2,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addBallNum= 1,addSearchNum=1 }  },

            //黑色
            new Gizmos_CardBean() { id=3 , level=1, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Black , score = 1 , payColor=(int)Enum_BallColor.Black, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_1,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addBallNum= 1,addOrderNum=1 }  },

            new Gizmos_CardBean() { id=4 , level=1, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Black , score = 1 , payColor=(int)Enum_BallColor.Black, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_2,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addBallNum= 1,addSearchNum=1 }  },

            //蓝色
            new Gizmos_CardBean() { id=5 , level=1, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Blue , score = 1 , payColor=(int)Enum_BallColor.Blue, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_1,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addBallNum= 1,addOrderNum=1 }  },

            new Gizmos_CardBean() { id=6 , level=1, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Blue , score = 1 , payColor=(int)Enum_BallColor.Blue, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_2,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addBallNum= 1,addSearchNum=1 }  },

            //黄色
            new Gizmos_CardBean() { id=7 , level=1, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Yellow , score = 1 , payColor=(int)Enum_BallColor.Yellow, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_1,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addBallNum= 1,addOrderNum=1 }  },

            new Gizmos_CardBean() { id=8 , level=1, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Yellow , score = 1 , payColor=(int)Enum_BallColor.Yellow, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_2,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addBallNum= 1,addSearchNum=1 }  },
                //交换球
            new Gizmos_CardBean() { id=9 , level=1, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Red , score = 1 , payColor=(int)Enum_BallColor.Red, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_EXCHANGE_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Blue ,fromNum= 1,toColor=(int)Enum_BallColor.Purple ,toNum=1} } }  },
            new Gizmos_CardBean() { id=10 , level=1, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Red , score = 1 , payColor=(int)Enum_BallColor.Red, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_EXCHANGE_BALL2,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Yellow ,fromNum= 1,toColor=(int)Enum_BallColor.Purple ,toNum=1} } }  },

            new Gizmos_CardBean() { id=11 , level=1, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Black , score = 1 , payColor=(int)Enum_BallColor.Black, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_EXCHANGE_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Blue ,fromNum= 1,toColor=(int)Enum_BallColor.Purple ,toNum=1} } }  },
            new Gizmos_CardBean() { id=12 , level=1, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Black , score = 1 , payColor=(int)Enum_BallColor.Black, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_EXCHANGE_BALL2,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Yellow ,fromNum= 1,toColor=(int)Enum_BallColor.Purple ,toNum=1} } }  },

                new Gizmos_CardBean() { id=13 , level=1, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Blue , score = 1 , payColor=(int)Enum_BallColor.Blue, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_CG_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Red ,fromNum= 1,toColor=(int)Enum_BallColor.Purple ,toNum=1} } }  },
            new Gizmos_CardBean() { id=14 , level=1, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Blue , score = 1 , payColor=(int)Enum_BallColor.Blue, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_CG_BALL2,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Black ,fromNum= 1,toColor=(int)Enum_BallColor.Purple ,toNum=1} } }  },

            new Gizmos_CardBean() { id=15 , level=1, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Yellow , score = 1 , payColor=(int)Enum_BallColor.Yellow, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_CG_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Red ,fromNum= 1,toColor=(int)Enum_BallColor.Purple ,toNum=1} } }  },
            new Gizmos_CardBean() { id=16 , level=1, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Yellow , score = 1 , payColor=(int)Enum_BallColor.Yellow, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_CG_BALL2,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Black,fromNum= 1,toColor=(int)Enum_BallColor.Purple ,toNum=1} } }  },

            //订单卡1_1
            new Gizmos_CardBean() { id=17 , level=1, type=(int)Enum_CardType.Order , color=(int)Enum_BallColor.Red , score = 1 , payColor=(int)Enum_BallColor.Red, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_Random_1BALL,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){ choose1Ball = true } },
             new Gizmos_CardBean() { id=18 , level=1, type=(int)Enum_CardType.Order , color=(int)Enum_BallColor.Black , score = 1 , payColor=(int)Enum_BallColor.Black, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_Random_1BALL,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){ choose1Ball = true } },
             new Gizmos_CardBean() { id=19 , level=1, type=(int)Enum_CardType.Order , color=(int)Enum_BallColor.Blue , score = 1 , payColor=(int)Enum_BallColor.Blue, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_Random_1BALL,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){ choose1Ball = true } },
             new Gizmos_CardBean() { id=20 , level=1, type=(int)Enum_CardType.Order , color=(int)Enum_BallColor.Yellow , score = 1 , payColor=(int)Enum_BallColor.Yellow, payNum = 1 , skillType = (int)Enum_SkillType.TopCard1_Random_1BALL,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){ choose1Ball = true } },

            //发展卡
            //前传卡牌
            new Gizmos_CardBean() { id=21 , level=1, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Black },
                color=(int)Enum_BallColor.Red , score = 1 , payColor=(int)Enum_BallColor.Red, payNum = 1 , skillType = (int)Enum_SkillType.PrevChooseBall_Remove_2Ball_Add_Red_1ball },
            new Gizmos_CardBean() { id=22 , level=1, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Blue },
                color=(int)Enum_BallColor.Red , score = 1 , payColor=(int)Enum_BallColor.Red, payNum = 1 , skillType = (int)Enum_SkillType.PrevChooseBall_Remove_BG_Add_Red_1ball },
            new Gizmos_CardBean() { id=23 , level=1, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Yellow },
                color=(int)Enum_BallColor.Black , score = 1 , payColor=(int)Enum_BallColor.Black, payNum = 1 , skillType = (int)Enum_SkillType.PrevChooseBall_Remove_GY_Add_Black_1ball },
            new Gizmos_CardBean() { id=24 , level=1, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Red },
                color=(int)Enum_BallColor.Black , score = 1 , payColor=(int)Enum_BallColor.Black, payNum = 1 , skillType = (int)Enum_SkillType.PrevChooseBall_Remove_BR_Add_Black_1ball },
            new Gizmos_CardBean() { id=25 , level=1, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Yellow },
                color=(int)Enum_BallColor.Blue , score = 1 , payColor=(int)Enum_BallColor.Blue, payNum = 1 , skillType = (int)Enum_SkillType.PrevChooseBall_Remove_GY_Add_Black_1ball },
            new Gizmos_CardBean() { id=26 , level=1, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Red },
                color=(int)Enum_BallColor.Blue , score = 1 , payColor=(int)Enum_BallColor.Blue, payNum = 1 , skillType = (int)Enum_SkillType.PrevChooseBall_Remove_BR_Add_Black_1ball },
            new Gizmos_CardBean() { id=27 , level=1, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Black },
                color=(int)Enum_BallColor.Yellow , score = 1 , payColor=(int)Enum_BallColor.Yellow, payNum = 1 , skillType = (int)Enum_SkillType.PrevChooseBall_Remove_2Ball_Add_Red_1ball },
            new Gizmos_CardBean() { id=28 , level=1, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Blue },
                color=(int)Enum_BallColor.Yellow , score = 1 , payColor=(int)Enum_BallColor.Yellow, payNum = 1 , skillType = (int)Enum_SkillType.PrevChooseBall_Remove_BG_Add_Red_1ball },

            //后传卡牌
             new Gizmos_CardBean() { id=29 , level=1, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Red , score = 1 , payColor=(int)Enum_BallColor.Red, payNum = 1 , skillType = (int)Enum_SkillType.NextChooseBall_Blue_Choose_Ball,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ blueChooseBall = true } },
              new Gizmos_CardBean() { id=30 , level=1, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Red , score = 1 , payColor=(int)Enum_BallColor.Red, payNum = 1 , skillType = (int)Enum_SkillType.BUILD_RED_ADD_1_SCORE,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ redAdd1Score = true } },

              new Gizmos_CardBean() { id=31 , level=1, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Black , score = 1 , payColor=(int)Enum_BallColor.Black, payNum = 1 , skillType = (int)Enum_SkillType.NextChooseBall_Yellow_Choose_Ball,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ yellowChooseBall = true } },
              new Gizmos_CardBean() { id=32 , level=1, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Black , score = 1 , payColor=(int)Enum_BallColor.Black, payNum = 1 , skillType = (int)Enum_SkillType.BUILD_BLACK_ADD_1_SCORE,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ blackAdd1Score = true } },

              new Gizmos_CardBean() { id=33 , level=1, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Blue , score = 1 , payColor=(int)Enum_BallColor.Blue, payNum = 1 , skillType = (int)Enum_SkillType.NextChooseBall_Red_Choose_Ball,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ redChooseBall = true } },
              new Gizmos_CardBean() { id=34 , level=1, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Blue , score = 1 , payColor=(int)Enum_BallColor.Blue, payNum = 1 , skillType = (int)Enum_SkillType.BUILD_BLUE_ADD_1_SCORE,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ blueAdd1Score = true } },

              new Gizmos_CardBean() { id=35 , level=1, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Yellow , score = 1 , payColor=(int)Enum_BallColor.Yellow, payNum = 1 , skillType = (int)Enum_SkillType.NextChooseBall_Black_Choose_Ball,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ blackChooseBall= true } },
              new Gizmos_CardBean() { id=36 , level=1, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Yellow , score = 1 , payColor=(int)Enum_BallColor.Yellow, payNum = 1 , skillType = (int)Enum_SkillType.BUILD_YELLOW_ADD_1_SCORE,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ yellowAdd1Score = true } },

                 };

        // Search ids 37 to 40 give two balls, one order and two searches at cost and score 3.
        // Exchange ids 41 to 52 follow two patterns, and the cost tracks the pattern. Cards worth
        // 2 convert two balls of one colour into two Purple; for example, id 44 turns two Red into
        // two Purple. Cards worth 3 have fromColor equal to toColor with 1 to 2; for example, id
        // 42 trades one Blue for two Blue, a net gain of one Blue. ChooseBall ids 53 to 56 list
        // two colours, such as Blue and Yellow for id 53.
        cards2 = new List<Gizmos_CardBean>() { 
            //搜索卡2_1
            new Gizmos_CardBean() { id=37 , level=2, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Red , score = 3 , payColor=(int)Enum_BallColor.Red, payNum = 3 , skillType = (int)Enum_SkillType.TopCard2_1,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){ addBallNum=2,addOrderNum= 1,addSearchNum=2 } },
            new Gizmos_CardBean() { id=38 , level=2, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Black , score = 3 , payColor=(int)Enum_BallColor.Black, payNum = 3 , skillType = (int)Enum_SkillType.TopCard2_1,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){ addBallNum=2,addOrderNum= 1,addSearchNum=2 } },
            new Gizmos_CardBean() { id=39 , level=2, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Blue , score = 3 , payColor=(int)Enum_BallColor.Blue, payNum = 3 , skillType = (int)Enum_SkillType.TopCard2_1,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){ addBallNum=2,addOrderNum= 1,addSearchNum=2 } },
            new Gizmos_CardBean() { id=40 , level=2, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Yellow , score = 3 , payColor=(int)Enum_BallColor.Yellow, payNum = 3 , skillType = (int)Enum_SkillType.TopCard2_1,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){ addBallNum=2,addOrderNum= 1,addSearchNum=2 } },

            //订单卡2_1
             new Gizmos_CardBean() { id=41 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Red , score = 2 , payColor=(int)Enum_BallColor.Red, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_CHOOSE_2_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Black ,fromNum= 2,toColor=(int)Enum_BallColor.Purple ,toNum=2} } }  },

            new Gizmos_CardBean() { id=42 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Red , score = 3 , payColor=(int)Enum_BallColor.Red, payNum = 3 , skillType = (int)Enum_SkillType.EXCHANGE_BLUE_1_TO_2,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Blue ,fromNum= 1,toColor=(int)Enum_BallColor.Blue ,toNum=2} } }  },

             new Gizmos_CardBean() { id=43 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Red , score = 3 , payColor=(int)Enum_BallColor.Red, payNum = 3 ,
                 skillType = (int)Enum_SkillType.BUILD_CHOOSE_GREEN_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Yellow ,fromNum= 1,toColor=(int)Enum_BallColor.Yellow ,toNum=2} } }  },

             new Gizmos_CardBean() { id=44 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Black , score = 2 , payColor=(int)Enum_BallColor.Black, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_GREEN_PURPLE_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Red ,fromNum= 2,toColor=(int)Enum_BallColor.Purple ,toNum=2} } }  },

             new Gizmos_CardBean() { id=45 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Black , score = 3 ,
                 payColor=(int)Enum_BallColor.Black, payNum = 3 , skillType = (int)Enum_SkillType.EXCHANGE_BLUE_1_TO_2,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Blue ,fromNum= 1,toColor=(int)Enum_BallColor.Blue ,toNum=2} } }  },

              new Gizmos_CardBean() { id=46 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Black , score = 3 , payColor=(int)Enum_BallColor.Black, payNum = 3 , skillType = (int)Enum_SkillType.BUILD_CHOOSE_GREEN_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Yellow ,fromNum= 1,toColor=(int)Enum_BallColor.Yellow ,toNum=2} } }  },

             new Gizmos_CardBean() { id=47 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Blue , score = 2 , payColor=(int)Enum_BallColor.Blue, payNum = 2 ,
                 skillType = (int)Enum_SkillType.EXCHANGE_YELLOW_2_PURPLE,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Yellow ,fromNum= 2,toColor=(int)Enum_BallColor.Purple ,toNum=2} } }  },

             new Gizmos_CardBean() { id=48 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Blue , score = 3 , payColor=(int)Enum_BallColor.Blue,
                 payNum = 3 , skillType = (int)Enum_SkillType.EXCHANGE_BLACK_1_TO_2,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Black ,fromNum= 1,toColor=(int)Enum_BallColor.Black ,toNum=2} } }  },

             new Gizmos_CardBean() { id=49 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Blue , score = 3 , payColor=(int)Enum_BallColor.Blue, payNum = 3 , skillType = (int)Enum_SkillType.EXCHANGE_RED_1_TO_2,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Red ,fromNum= 1,toColor=(int)Enum_BallColor.Red ,toNum=2} } }  },

              new Gizmos_CardBean() { id=50 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Yellow , score = 2 , payColor=(int)Enum_BallColor.Yellow, payNum = 2 , skillType = (int)Enum_SkillType.EXCHANGE_BLUE_2_PURPLE,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Blue ,fromNum= 2,toColor=(int)Enum_BallColor.Purple ,toNum=2} } }  },

             new Gizmos_CardBean() { id=51 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Yellow , score = 3 , payColor=(int)Enum_BallColor.Yellow, payNum = 3 ,
                 skillType = (int)Enum_SkillType.EXCHANGE_BLACK_1_TO_2,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Black ,fromNum= 1,toColor=(int)Enum_BallColor.Black ,toNum=2} } }  },

              new Gizmos_CardBean() { id=52 , level=2, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Yellow , score = 3 , payColor=(int)Enum_BallColor.Yellow, payNum = 3 , skillType = (int)Enum_SkillType.EXCHANGE_RED_1_TO_2,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Red ,fromNum= 1,toColor=(int)Enum_BallColor.Red ,toNum=2} } }  },


             //发展卡2_1
              new Gizmos_CardBean() { id=53 , level=2, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Blue , (int)Enum_BallColor.Yellow },
                color=(int)Enum_BallColor.Red , score = 2 , payColor=(int)Enum_BallColor.Red, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_GB_RANDOM_BALL },
              new Gizmos_CardBean() { id=54 , level=2, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Blue, (int)Enum_BallColor.Red },
                color=(int)Enum_BallColor.Black , score = 2 , payColor=(int)Enum_BallColor.Black, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_GR_RANDOM_BALL },
              new Gizmos_CardBean() { id=55 , level=2, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Yellow, (int)Enum_BallColor.Black },
                color=(int)Enum_BallColor.Blue , score = 2 , payColor=(int)Enum_BallColor.Blue, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_BR_RANDOM_BALL },
              new Gizmos_CardBean() { id=56 , level=2, type=(int)Enum_CardType.ChooseBall ,
                chooseBallSkillToRandomColors =new List<int>(){ (int)Enum_BallColor.Black , (int)Enum_BallColor.Red },
                color=(int)Enum_BallColor.Yellow , score = 2 , payColor=(int)Enum_BallColor.Yellow, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_BLACK_RED_RANDOM_BALL },

             new Gizmos_CardBean() { id=57 , level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Red , score = 2 , payColor=(int)Enum_BallColor.Red, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_RED_BLUE_CHOOSE_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ redChooseBall = true,blueChooseBall= true } },

              new Gizmos_CardBean() { id=58 , level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Red , score = 2 , payColor=(int)Enum_BallColor.Red, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_YELLOW_RED_CHOOSE_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ yellowChooseBall = true,redChooseBall= true } },
              new Gizmos_CardBean() { id=59, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Red , score = 3 , payColor=(int)Enum_BallColor.Red, payNum = 3 , skillType = (int)Enum_SkillType.BUILD_2_ADD_1_SCORE,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ blueAdd1Score = true,yellowAdd1Score= true } },
              new Gizmos_CardBean() { id=60, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Red , score = 3 , payColor=(int)Enum_BallColor.Red, payNum = 3 , skillType = (int)Enum_SkillType.ADD_2_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ buildOrderCardChoose2Ball = true } },


              new Gizmos_CardBean() { id=61, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Black , score = 2 , payColor=(int)Enum_BallColor.Black, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_2_CHOOSE_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ yellowChooseBall = true,blackChooseBall= true } },
              new Gizmos_CardBean() { id=62, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Black , score = 2 , payColor=(int)Enum_BallColor.Black, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_YELLOW_RED_CHOOSE_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ yellowChooseBall = true,redChooseBall= true } },
              new Gizmos_CardBean() { id=63, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Black , score = 3 , payColor=(int)Enum_BallColor.Black, payNum = 3 , skillType = (int)Enum_SkillType.BUILD_RED_YELLOW_ADD_1_SCORE,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ blackAdd1Score = true,redAdd1Score= true } },
              new Gizmos_CardBean() { id=64, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Black , score = 3 , payColor=(int)Enum_BallColor.Black, payNum = 3 , skillType = (int)Enum_SkillType.ADD_2_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ buildOrderCardChoose2Ball = true } },

              new Gizmos_CardBean() { id=65, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Blue , score = 2 , payColor=(int)Enum_BallColor.Blue, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_BLACK_RED_CHOOSE_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ blackChooseBall = true,redChooseBall= true } },
              new Gizmos_CardBean() { id=66, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Blue , score = 2 , payColor=(int)Enum_BallColor.Blue, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_BLUE_BLACK_CHOOSE_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ blueChooseBall = true,blackChooseBall= true } },
              new Gizmos_CardBean() { id=67, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Blue , score = 3 , payColor=(int)Enum_BallColor.Blue, payNum = 3 , skillType = (int)Enum_SkillType.BUILD_BLACK_YELLOW_ADD_1_SCORE,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ redAdd1Score = true,blueAdd1Score= true } },
              new Gizmos_CardBean() { id=68, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Blue , score = 3 , payColor=(int)Enum_BallColor.Blue, payNum = 3 , skillType = (int)Enum_SkillType.ADD_2_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ buildOrderCardChoose2Ball = true } },

              new Gizmos_CardBean() { id=69, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Yellow , score = 2 , payColor=(int)Enum_BallColor.Yellow, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_BLUE_BLACK_CHOOSE_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ blueChooseBall = true,blackChooseBall= true } },
              new Gizmos_CardBean() { id=70, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Yellow , score = 2 , payColor=(int)Enum_BallColor.Yellow, payNum = 2 , skillType = (int)Enum_SkillType.BUILD_YELLOW_BLUE_ADD_SCORE,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ blueChooseBall = true,yellowChooseBall= true } },
              new Gizmos_CardBean() { id=71, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Yellow , score = 3 , payColor=(int)Enum_BallColor.Yellow, payNum = 3 , skillType = (int)Enum_SkillType.BUILD_YELLOW_BLACK_ADD_1_SCORE,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ yellowAdd1Score = true,blackAdd1Score= true } },
              new Gizmos_CardBean() { id=72, level=2, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Yellow , score = 3 , payColor=(int)Enum_BallColor.Yellow, payNum = 3 , skillType = (int)Enum_SkillType.ADD_2_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){ buildOrderCardChoose2Ball = true } },


                };

        // Search ids 73 to 87 use the appendCardSkillBean for passive effects, such as
        // forbidSearch, forbidOrder or a one-ball discount, rather than for ball counts; the
        // exception is addBallNum=4 on ids 75 and 78. Exchange ids 88 and 89 each list two
        // independent 1-to-2 same-colour trades; for example, id 88 turns one Black into two Black
        // and one Blue into two Blue. Ids 90 and 91 map one Purple to one Purple. Order ids 92 to
        // 95 set either add1Score or random3Ball. Build ids 96 to 108 are unevenly spread: three
        // Red, two Black, four Blue and four Yellow. Most of them set two colour flags of one kind
        // at once.
        cards3 = new List<Gizmos_CardBean>() {
            //搜索卡3_1
            new Gizmos_CardBean() { id=73 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Red , score = 6 , payColor=(int)Enum_BallColor.Red, payNum = 6 , skillType = (int)Enum_SkillType.BUILD_1_BALL_SCORE,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){buildSearchCardMinus1Ball=true} },
            new Gizmos_CardBean() { id=74 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Red , score = 8 , payColor=(int)Enum_BallColor.Red, payNum = 4 , skillType = (int)Enum_SkillType.SEARCH_FORBIDDEN_SEARCH,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){forbidSearch=true} },
            new Gizmos_CardBean() { id=75 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Red , score = 4 , payColor=(int)Enum_BallColor.Red, payNum = 4 , skillType = (int)Enum_SkillType.BUY_ADD_4_BALL,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addBallNum=4} },


            new Gizmos_CardBean() { id=76 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Black , score = 6 , payColor=(int)Enum_BallColor.Black, payNum = 6 , skillType = (int)Enum_SkillType.BUILD_ORDER_MINUS_1_BALL,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){buildOrderCardMinus1Ball=true} },
            new Gizmos_CardBean() { id=77 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Black , score = 8 , payColor=(int)Enum_BallColor.Black, payNum = 4 , skillType = (int)Enum_SkillType.FORBIDDEN_BUY_ORDER,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){forbidOrder=true} },
            new Gizmos_CardBean() { id=78 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Black , score = 4 , payColor=(int)Enum_BallColor.Black, payNum = 4 , skillType = (int)Enum_SkillType.BUY_ADD_4_BALL,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addBallNum=4} },
            new Gizmos_CardBean() { id=79 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Black , score = 5 , payColor=(int)Enum_BallColor.Black, payNum = 5 , skillType = (int)Enum_SkillType.BUY_BUILD1_BALL_MINUS_1BALL,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){buildCard2Minus1Ball=true} },

            new Gizmos_CardBean() { id=80 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Blue , score = 6 , payColor=(int)Enum_BallColor.Blue, payNum = 6 , skillType = (int)Enum_SkillType.BUILD_1_BALL_SCORE,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){buildSearchCardMinus1Ball=true} },
            new Gizmos_CardBean() { id=81 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Blue , score = 8 , payColor=(int)Enum_BallColor.Blue, payNum = 4 , skillType = (int)Enum_SkillType.SEARCH_FORBIDDEN_SEARCH,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){forbidSearch=true} },

            new Gizmos_CardBean() { id=82 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Yellow , score = 6 , payColor=(int)Enum_BallColor.Yellow, payNum = 6 , skillType = (int)Enum_SkillType.BUILD_ORDER_MINUS_1_BALL,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){buildOrderCardMinus1Ball=true} },
            new Gizmos_CardBean() { id=83 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Yellow , score = 8 , payColor=(int)Enum_BallColor.Yellow, payNum = 4 , skillType = (int)Enum_SkillType.FORBIDDEN_BUY_ORDER,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){forbidOrder=true} },

            new Gizmos_CardBean() { id=84 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Purple , payColor=(int)Enum_BallColor.Purple, payNum = 7 , skillType = (int)Enum_SkillType.BUY_ADD_SCORE_EQUAL_CARDS,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addScoreEqualScoreCardsNum=true} },
            new Gizmos_CardBean() { id=85 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Purple , payColor=(int)Enum_BallColor.Purple, payNum = 7 , skillType = (int)Enum_SkillType.BUY_ADD_SCORE_EQUAL_CARDS,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addScoreEqualScoreCardsNum=true} },
            new Gizmos_CardBean() { id=86 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Purple , payColor=(int)Enum_BallColor.Purple, payNum = 7 , skillType = (int)Enum_SkillType.BUY_ADD_SCORE_EQUAL_BALLS,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addScoreEqualBalls=true} },
            new Gizmos_CardBean() { id=87 , level=3, type=(int)Enum_CardType.Search , color=(int)Enum_BallColor.Purple , payColor=(int)Enum_BallColor.Purple, payNum = 7 , skillType = (int)Enum_SkillType.BUY_ADD_SCORE_EQUAL_BALLS,
                appendCardSkillBean = new Gizmos_AppendCardSkillBean(){addScoreEqualBalls=true} },


            //订单卡3_1
             new Gizmos_CardBean() { id=88 , level=3, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Red , score = 5 , payColor=(int)Enum_BallColor.Red, payNum = 5 , skillType = (int)Enum_SkillType.EXCHANGE_BLUE_RED_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Black ,fromNum= 1,toColor=(int)Enum_BallColor.Black ,toNum=2},
                    new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Blue ,fromNum= 1,toColor=(int)Enum_BallColor.Blue ,toNum=2}}}  },
             new Gizmos_CardBean() { id=89 , level=3, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Black , score = 5 , payColor=(int)Enum_BallColor.Black, payNum = 5 , skillType = (int)Enum_SkillType.EXCHANGE_YELLOW_BLACK_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Red ,fromNum= 1,toColor=(int)Enum_BallColor.Red ,toNum=2},
                    new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Yellow ,fromNum= 1,toColor=(int)Enum_BallColor.Yellow ,toNum=2}}}  },

                new Gizmos_CardBean() { id=90 , level=3, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Blue , score = 4 , payColor=(int)Enum_BallColor.Blue, payNum = 4 , skillType = (int)Enum_SkillType.EXCHANGE_PURPLE_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Purple ,fromNum= 1,toColor=(int)Enum_BallColor.Purple ,toNum=1}
                   }} } ,
                new Gizmos_CardBean() { id=91 , level=3, type=(int)Enum_CardType.Exchange , color=(int)Enum_BallColor.Yellow , score = 4 , payColor=(int)Enum_BallColor.Yellow, payNum = 4 , skillType = (int)Enum_SkillType.EXCHANGE_PURPLE_BALL,
                exchangeCardSkillBean = new Gizmos_ExchangeCardSkillBean(){exchangeList =new List<Gizmos_ExchangeBallBean>{ new Gizmos_ExchangeBallBean{fromColor= (int)Enum_BallColor.Purple ,fromNum= 1,toColor=(int)Enum_BallColor.Purple ,toNum=1}
                   } }  } ,

            new Gizmos_CardBean() { id=92 , level=3, type=(int)Enum_CardType.Order , color=(int)Enum_BallColor.Red , score = 4 , payColor=(int)Enum_BallColor.Red, payNum = 4 , skillType = (int)Enum_SkillType.BUY_ADD_1_SCORE,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){add1Score =true} },
            new Gizmos_CardBean() { id=93 , level=3, type=(int)Enum_CardType.Order , color=(int)Enum_BallColor.Black , score = 4 , payColor=(int)Enum_BallColor.Black, payNum = 4 , skillType = (int)Enum_SkillType.BUY_RANDOM_3_BALL,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){random3Ball =true} },
            new Gizmos_CardBean() { id=94 , level=3, type=(int)Enum_CardType.Order , color=(int)Enum_BallColor.Blue , score = 4 , payColor=(int)Enum_BallColor.Blue, payNum = 4 , skillType = (int)Enum_SkillType.BUY_RANDOM_3_BALL,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){random3Ball =true} },
            new Gizmos_CardBean() { id=95 , level=3, type=(int)Enum_CardType.Order , color=(int)Enum_BallColor.Yellow , score = 4 , payColor=(int)Enum_BallColor.Yellow, payNum = 4 , skillType = (int)Enum_SkillType.BUY_ADD_1_SCORE,
                orderCardSkillBean = new Gizmos_OrderCardSkillBean(){add1Score =true} },

            //发展卡3_1
             new Gizmos_CardBean() { id=96 , level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Red , score = 6 , payColor=(int)Enum_BallColor.Red, payNum = 6 , skillType = (int)Enum_SkillType.BUILD_CARD2_ADD_2_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){buildCard2Choose2Ball =true} },
            new Gizmos_CardBean() { id=97, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Red , score = 5 , payColor=(int)Enum_BallColor.Red, payNum = 5 , skillType = (int)Enum_SkillType.BUILD_RED_BLUE_ADD_2_SCORE,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){redAdd2Score =true,blueAdd2Score =true} },
            new Gizmos_CardBean() { id=98, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Red , score = 5 , payColor=(int)Enum_BallColor.Red, payNum = 5 , skillType = (int)Enum_SkillType.BUILD_CHOOSE_1ORDER_BLUE_YELLOW_1ORDER,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){blueAppendOrder =true,yellowAppendOrder =true} },
            new Gizmos_CardBean() { id=99, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Black , score = 6 , payColor=(int)Enum_BallColor.Black, payNum = 6 , skillType = (int)Enum_SkillType.YELLOW_RED_FREE_LEVEL1,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){yellowAppendFreeBuyBuildLevel1Card =true,redAppendFreeBuyBuildLevel1Card =true} },
            new Gizmos_CardBean() { id=100, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Black , score = 5 , payColor=(int)Enum_BallColor.Black, payNum = 5 , skillType = (int)Enum_SkillType.YELLOW_RED_SEARCH,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){yellowAppendSearch =true,redAppendSearch =true} },

             new Gizmos_CardBean() { id=101, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Blue , score = 5 , payColor=(int)Enum_BallColor.Blue, payNum = 5 , skillType = (int)Enum_SkillType.BUILD_ADD_SCORE_2,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){buildOrderCardAdd2Score =true} },
            new Gizmos_CardBean() { id=102, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Blue , score = 5 , payColor= (int)Enum_BallColor.Blue, payNum = 5 , skillType = (int)Enum_SkillType.BUY_BUILD1_BALL_MINUS_1BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){buildCard2Minus1Ball =true} },
            new Gizmos_CardBean() { id=103, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Blue , score = 6 , payColor=(int)Enum_BallColor.Blue, payNum = 6 , skillType = (int)Enum_SkillType.BLUE_BLACK_FREE_LEVEL1,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){blueAppendFreeBuyBuildLevel1Card =true,blackAppendFreeBuyBuildLevel1Card =true} },
            new Gizmos_CardBean() { id=104, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Blue , score = 5 , payColor=(int)Enum_BallColor.Blue, payNum = 5 , skillType = (int)Enum_SkillType.BLUE_RED_SEARCH,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){blueAppendSearch =true,redAppendSearch =true} },

             new Gizmos_CardBean() { id= 105, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Yellow , score = 6 , payColor=(int)Enum_BallColor.Yellow, payNum = 6 , skillType = (int)Enum_SkillType.BUILD_CARD2_ADD_2_BALL,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){buildCard2Choose2Ball =true} },
            new Gizmos_CardBean() { id= 106, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Yellow , score = 5 , payColor=(int)Enum_BallColor.Yellow, payNum = 5 , skillType = (int)Enum_SkillType.BUILD_YELLOW_BLACK_ADD_2_SCORE,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){yellowAdd2Score =true,blackAdd2Score =true} },
            new Gizmos_CardBean() { id= 107, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Yellow , score = 5 , payColor=(int)Enum_BallColor.Yellow, payNum = 5 , skillType = (int)Enum_SkillType.BUILD_ADD_SCORE_2,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){buildOrderCardAdd2Score =true} },
            new Gizmos_CardBean() { id= 108, level=3, type=(int)Enum_CardType.Build , color=(int)Enum_BallColor.Yellow , score = 5 , payColor= (int)Enum_BallColor.Yellow, payNum = 5 , skillType = (int)Enum_SkillType.BLUE_BLACK_SEARCH,
                buildCardSkillBean = new Gizmos_BuildCardSkillBean(){blueAppendSearch =true,blackAppendSearch =true} },
                };
    }
}
