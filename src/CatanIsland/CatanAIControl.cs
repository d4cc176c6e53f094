using UnityEngine;
namespace CatanIsland
{
    public class CatanAIControl : MonoBehaviour {}
}
