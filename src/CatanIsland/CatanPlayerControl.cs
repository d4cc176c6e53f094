using UnityEngine;
namespace CatanIsland
{
    public class CatanPlayerControl : MonoBehaviour {}
}
