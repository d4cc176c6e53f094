using UnityEngine;

namespace CatanIsland
{
    /// <summary>
    /// One of the two table dice: StartRock spins it until Stop shows a face.
    /// </summary>
    public class CatanIalandDice : MonoBehaviour
    {
        public int num;
        bool rocking;

        public void StartRock()
        {
            rocking = true;
        }

        public void Stop(int num)
        {
            rocking = false;
            this.num = num;
            transform.localRotation = Quaternion.identity;
        }

        void Update()
        {
            if (rocking)
            {
                transform.Rotate(new Vector3(360f, 540f, 180f) * Time.deltaTime);
            }
        }
    }
}
