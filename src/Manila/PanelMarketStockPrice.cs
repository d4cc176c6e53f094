/*
 * Drives the stock price board for the four Manila stocks. Awake finds, for each stock, a mask
 * holding a scrolling "layout" strip and a price Text, and builds five vertical offsets, one per
 * price level. InitStockPrice sets the starting prices with no animation. StockPriceRise raises
 * one price, then PlayAnimation hides the number, slides the strip from the old level's offset to
 * the new one, and shows the new number when the slide ends. The prices array is the state shared
 * by these calls, and GetStockPrice hands it out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Manila
{
    /****
     * 股票行情控制器
     * ****/
    public class PanelMarketStockPrice : MonoBehaviour
    {
        //股票价格动画布局
        private GameObject[] animation_layout = new GameObject[4];

        /***
           * 布局文件不能采用CanvasScaler组件自动布局，
           * 所以只能针对不同价格做不同动画调整
           * ***/
        private Vector3[] animation_price_pos = new Vector3[5];

        //股票价格文本
        private Text[] textPrice = new Text[4];

        //股票价格
        private int[] prices = new int[4];

        public void Awake()
        {
            for (int i = 0; i < animation_layout.Length; i++)
            {
                // Stock i's objects sit under "StocksPrice/Price{i+1}", so index 0 maps to Price1.
                // The masks start hidden.
                animation_layout[i] = transform.Find("StocksPrice/Price" + (i + 1) + "/mask").gameObject;
                animation_layout[i].SetActive(false);

                textPrice[i] = transform.Find("StocksPrice/Price" + (i + 1) + "/TextPriceStock" + (i + 1)).GetComponent<Text>();
            }

            for (int i = 0; i < animation_price_pos.Length; i++)
            {
                // Offsets are 0, 48, 96, 144 and 192 on Y, one step for each price level.
                animation_price_pos[i] = new Vector3(0f, i * 48, 0);
            }
        }

        /***
         * 根据不同股票的不同价格返回指定坐标布局
         * ***/
        public Vector3 GetStockPriceAnimationLayoutPos(int index, int price)
        {
            // The index parameter is not used: every stock shares the same offsets. A price that
            // matches no case falls back to offset 0.
            Vector3 vec = animation_price_pos[0];

            switch (price)
            {
                case (int)CommonFunc.PriceType.PRICE0:
                    vec = animation_price_pos[0];
                    break;
                case (int)CommonFunc.PriceType.PRICE5:
                    vec = animation_price_pos[1];
                    break;
                case (int)CommonFunc.PriceType.PRICE10:
                    vec = animation_price_pos[2];
                    break;
                case (int)CommonFunc.PriceType.PRICE20:
                    vec = animation_price_pos[3];
                    break;
                case (int)CommonFunc.PriceType.PRICE30:
                    vec = animation_price_pos[4];
                    break;
                default:
                    vec = animation_price_pos[0];
                    break;
            }
            return vec;
        }

        /***
           * 播放动画效果
           * ***/
        public void PlayAnimation(int index, int startPrice, int endPrice)
        {
            if (index >= 0 && index < animation_layout.Length && animation_layout[index] != null)
            {
                animation_layout[index].SetActive(true);
                // 隐藏数值
                textPrice[index].gameObject.SetActive(false);
                // 平移动画
                Vector3 startPos = GetStockPriceAnimationLayoutPos(index, startPrice);
                Vector3 endPos = GetStockPriceAnimationLayoutPos(index, endPrice);
                // 重置坐标
                animation_layout[index].transform.Find("layout").transform.localPosition = startPos;
                // A one-second DOTween move. The completion callback captures index and endPrice,
                // so the text shows the price this call raised it to.
                animation_layout[index].transform.Find("layout").transform.DOLocalMove(endPos, 1).OnComplete(() =>
                {
                    animation_layout[index].SetActive(false);
                    // 显示最新的数值
                    textPrice[index].gameObject.SetActive(true);
                    textPrice[index].text = endPrice.ToString();
                });
            }
        }

        /***
         * 初始化股票价格
         * ***/
        public void InitStockPrice(List<StockData> stockDataList)
        {
            // Only a list with exactly four entries is applied. An entry is used only when its
            // flag equals its position, so out-of-order entries are skipped silently.
            if (prices != null && stockDataList != null && stockDataList.Count == prices.Length)
            {
                for (int i = 0; i < stockDataList.Count; i++)
                {
                    StockData data = stockDataList[i];
                    if (i == data.flag)
                    {
                        prices[data.flag] = data.price;
                        this.textPrice[data.flag].text = data.price.ToString();
                        animation_layout[data.flag].SetActive(false);
                    }
                }
            }
        }

        /***
         * 股票定价（新价格）
         * ***/
        public void StockPriceRise(int index)
        {
            int startPrice = 0;
            int endPrice = 0;

            if (prices != null && index >= 0 && index < prices.Length)
            {
                startPrice = prices[index];
                // Prices below 10 go up by 5 and prices of 10 or more go up by 10. Starting from
                // 0, repeated calls give 0 → 5 → 10 → 20 → 30.
                if (prices[index] >= 10)
                {
                    prices[index] += 10;
                }
                else
                {
                    prices[index] += 5;
                }
                endPrice = prices[index];
                PlayAnimation(index, startPrice, endPrice);

                AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Calculate_Result);
            }
        }

        /***
         * 得到当前股票价格
         * ***/
        public int[] GetStockPrice()
        {
            // Returns the internal array itself, not a copy, so a caller who writes to it changes
            // the prices used by StockPriceRise.
            return this.prices;
        }
    }
}
