using UnityEngine;
namespace CatanIsland
{
    public class ViewChooseResourcesControl : MonoBehaviour {}
}
