/*
 * Relays pointer events on one board cell to callbacks that receive this cell: Down and Enter both
 * call InCallBack, Exit and Up both call OutCallBack, and Click calls clickCallBack, each skipped
 * when unset.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Santorini
{
    public class DeskControl : MonoBehaviour
    {
        public Action<DeskControl> InCallBack;
        public Action<DeskControl> OutCallBack;
        public Action<DeskControl> clickCallBack;

        public DeskBean bean;

        public bool hasRole;

        // 建筑网格绑定的索引
        public int deskIndex = 0;

        public bool canPut; //给控件专用的是否可以放置的属性
        public List<int> neighborResult; //棋子周边的格子列表

        void Update()
        {
        }

        #region 交互

        /// <summary>
        /// Because a press and a hover share InCallBack, a listener cannot tell them apart; release
        /// and leaving likewise share OutCallBack.
        /// </summary>
        public void Down()
        {
            if (this.InCallBack != null)
                this.InCallBack(this);
        }

        public void Enter()
        {
            if (this.InCallBack != null)
                this.InCallBack(this);
        }

        public void Exit()
        {
            if (this.OutCallBack != null)
                this.OutCallBack(this);
        }

        public void Up()
        {
            if (this.OutCallBack != null)
                this.OutCallBack(this);
        }

        public void Click()
        {
            if (this.clickCallBack != null)
                this.clickCallBack(this);
        }

        #endregion
    }

}
