/*
 * Spins a die for a few seconds and then eases it toward a fixed rotation chosen by the stored
 * number. StayNum must be called before StartRock, which picks the target rotation and schedules
 * repeated SpeedReduce calls. Those calls switch Update into the easing branch and count speed
 * down until Update stops.
 */
using UnityEngine;

namespace Manila
{
    public class Dice : MonoBehaviour
    {
        private int num;
        private readonly Vector3[] DICE_NUM_ROTATION = {
            new Vector3(349, 167, 181),
            new Vector3(374, 348, 177),
            new Vector3(285, 358, 260),
            new Vector3(356, 259, 166),
            new Vector3(358, 259, 77),
            new Vector3(283, 357, 172),
         };
        private const  float NORMAL_SPEED = 15;
        private const  float REDUCE_SPEED = -1.5f;

        private float speed;
        private bool isSpeedReduce;
        private Vector3 radomDirection;
        private Vector3 currentRotation;
        private Vector3 finalNumRotation;

        public void StartRock()
        {
            speed = NORMAL_SPEED;
            isSpeedReduce = false;
            CancelInvoke();
            InvokeRepeating("SpeedReduce", 2, 0.3f);
            // num must be 1 to 6 to index the six rotations.
            finalNumRotation = DICE_NUM_ROTATION[num - 1];
        }

        void Update()
        {
            // Once reduction starts, speed only gates this method. Starting from 15, SpeedReduce
            // runs at 2 s and then every 0.3 s, reaches -1.5 on its eleventh call at 5 s, and
            // Update then stops.
            if (speed >= 0)
            {
                if (!isSpeedReduce)
                {
                    Vector3 v = new Vector3(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
                    radomDirection = Vector3.Normalize(radomDirection + v);
                    transform.Rotate(radomDirection * speed);
                    currentRotation = transform.eulerAngles;
                }
                else
                {
                    // Each frame covers 3% of the remaining angle difference, so the die slows as
                    // it nears the target.
                    Vector3 v = currentRotation + (finalNumRotation - currentRotation) * 0.03f;
                    transform.eulerAngles = v;
                    currentRotation = v;
                }
            }
        }

        private void SpeedReduce()
        {
            isSpeedReduce = true;
            speed += REDUCE_SPEED;
        }

        public void StayNum(int num)
        {
            this.num = num;
        }

        public int GetStayNum()
        {
            return num;
        }

        public void Stop()
        {
            CancelInvoke();
            speed = 0;
        }
    }
}
