/*
 * Unity component for a Santorini player piece that passes pointer events to callbacks its owner
 * assigns. Down and Enter both invoke InCallBack, Up and Exit both invoke OutCallBack, and Click
 * invokes clickCallBack, each passing this component; an unset callback makes the call do nothing.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Santorini
{
    public class PlayerControl : MonoBehaviour
    {
        public Action<PlayerControl> InCallBack;
        public Action<PlayerControl> OutCallBack;
        public Action<PlayerControl> clickCallBack;

        public bool isMe;
        public GameObject nickName;
        public int playerIndex;
        public PlayerState state;
        public int playerChooseIndex = -1;
        public bool canMove;
        public PlayerBean bean;
        public Animator animator;

        // Update is called once per frame
        public void Update()
        {
        }

        /// <summary>
        /// Press and hover-in reach the same handler with only this component as argument, so the
        /// handler cannot tell which event fired.
        /// </summary>
        public void Down()
        {
            if (InCallBack != null)
            {
                InCallBack(this);
            }
        }

        public void Enter()
        {
            if (InCallBack != null)
            {
                InCallBack(this);
            }
        }

        public void Exit()
        {
            if (OutCallBack != null)
            {
                OutCallBack(this);
            }
        }

        public void Up()
        {
            if (OutCallBack != null)
            {
                OutCallBack(this);
            }
        }

        public void Click()
        {
            if (clickCallBack != null)
            {
                clickCallBack(this);
            }
        }
    }
}
