using System;
using UnityEngine;

namespace Bricks
{
    /// <summary>
    /// A plate or the centre. Child 0 holds the tile slots (the centre keeps its tiles under child 0
    /// of child 0); isEmpty is kept by GameControl as tiles come and go.
    /// </summary>
    public class DishControl : AlvaraBaseControl
    {
        public bool isEmpty = true;
        public DishBean dishBean;
        public Action<DishControl> clickCallBack;

        // when dish click
        public void Click()
        {
            if (clickCallBack != null)
            {
                clickCallBack(this);
            }
        }
    }
}
