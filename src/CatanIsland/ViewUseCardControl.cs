using UnityEngine;
namespace CatanIsland
{
    public class ViewUseCardControl : MonoBehaviour {}
}
