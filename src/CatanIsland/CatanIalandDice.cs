using UnityEngine;
namespace CatanIsland
{
    public class CatanIalandDice : MonoBehaviour {}
}
