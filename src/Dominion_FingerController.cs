using UnityEngine;

/// <summary>
/// The hand card being dragged: the card, the copy left in its slot while it moves, where the drag
/// started, and whether it has been pulled out of the hand. ResetDrag clears them once the card is
/// played or put back.
/// </summary>
public class Dominion_FingerController : MonoBehaviour
{
    public static GameObject DragCard;
    public static GameObject CopyCard;
    public static Vector3 DragStartPosition;
    public static bool bDragOut;

    public static void ResetDrag()
    {
        DragCard = null;
        CopyCard = null;
        DragStartPosition = Vector3.zero;
        bDragOut = false;
    }
}
