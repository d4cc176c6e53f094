using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
    /// <summary>
    /// The computer seats of a single game. For each plate (and the centre) and each colour on it,
    /// it weighs the best line the tiles can go to: tiles that fit score, tiles that fall to the
    /// floor cost, a line that fills scores extra. The lines follow the same rule as
    /// GameControl.JudgePlayerPutLine: the wall cell for the colour on that row must be free, and
    /// a line that holds tiles takes only its own colour until it is full.
    /// </summary>
    public class AIControl
    {
        static AIControl instance;

        private AIControl() { }

        public static AIControl Instance()
        {
            if (instance == null)
            {
                instance = new AIControl();
            }
            return instance;
        }

        /// <summary>
        /// The plate and colour to take. Only sources that still hold tiles are weighed.
        /// </summary>
        public ChooseResultBean ComputDishToChoose(GameObject thePlayer, List<GameObject> dishs, GameObject deskDish)
        {
            PlayerBean playerBean = thePlayer.GetComponent<PlayerControl>().playerBean;
            ChooseResultBean best = null;
            int bestScore = int.MinValue;

            List<GameObject> sources = new List<GameObject>(dishs);
            sources.Add(deskDish);
            foreach (GameObject dish in sources)
            {
                int[] colorsNum = CountColors(dish, dish == deskDish);
                for (int color = 0; color < colorsNum.Length; color++)
                {
                    if (colorsNum[color] == 0)
                    {
                        continue;
                    }
                    int line = BestLine(playerBean, color, colorsNum[color]);
                    int score = ScoreOf(playerBean, color, colorsNum[color], line);
                    if (score > bestScore)
                    {
                        bestScore = score;
                        best = new ChooseResultBean()
                        {
                            dish = dish,
                            choiceFrom = dish == deskDish ? 0 : dishs.IndexOf(dish) + 1,
                            choiceTiling = color,
                            choiceLine = line + 1 == 0 ? 6 : line + 1,
                            playerId = playerBean.userid
                        };
                    }
                }
            }
            return best;
        }

        /// <summary>
        /// The line (0 to 4) for num tiles of theColor, or -1 for the floor.
        /// </summary>
        public int ComputLineToPut(GameObject thePlayer, int theColor, int num)
        {
            return BestLine(thePlayer.GetComponent<PlayerControl>().playerBean, theColor, num);
        }

        private int[] CountColors(GameObject dish, bool isDesk)
        {
            int[] colorsNum = new int[5];
            Transform slots = dish.transform.GetChild(0);
            if (isDesk)
            {
                Transform pile = slots.GetChild(0);
                for (int i = 0; i < pile.childCount; i++)
                {
                    BrakeControl brake = pile.GetChild(i).GetComponent<BrakeControl>();
                    if (brake != null && brake.brakeBean != null)
                    {
                        colorsNum[brake.brakeBean.tiling]++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < slots.childCount; i++)
                {
                    if (slots.GetChild(i).childCount == 0)
                    {
                        continue;
                    }
                    BrakeControl brake = slots.GetChild(i).GetChild(0).GetComponent<BrakeControl>();
                    if (brake != null && brake.brakeBean != null)
                    {
                        colorsNum[brake.brakeBean.tiling]++;
                    }
                }
            }
            return colorsNum;
        }

        private bool CanPut(PlayerBean playerBean, int theColor, int theLine)
        {
            int x = theColor + theLine;
            if (x >= 5)
            {
                x -= 5;
            }
            if (playerBean.playerData.collectData.brakeObjects[theLine, x] != null)
            {
                return false;
            }
            BrakeBean line = playerBean.playerData.roundData.linesNum[theLine];
            if (line.num > 0 && (line.num == theLine + 1 || line.tiling != theColor))
            {
                return false;
            }
            return true;
        }

        private int BestLine(PlayerBean playerBean, int theColor, int num)
        {
            int bestLine = -1;
            int bestScore = ScoreOf(playerBean, theColor, num, -1);
            for (int line = 0; line < 5; line++)
            {
                if (!CanPut(playerBean, theColor, line))
                {
                    continue;
                }
                int score = ScoreOf(playerBean, theColor, num, line);
                if (score > bestScore)
                {
                    bestScore = score;
                    bestLine = line;
                }
            }
            return bestLine;
        }

        private int ScoreOf(PlayerBean playerBean, int theColor, int num, int theLine)
        {
            if (theLine < 0)
            {
                return -3 * num;
            }
            int space = theLine + 1 - playerBean.playerData.roundData.linesNum[theLine].num;
            int fit = Mathf.Min(space, num);
            int overflow = num - fit;
            int score = 2 * fit - 3 * overflow;
            if (fit == space)
            {
                score += 3;
            }
            return score;
        }
    }
}
