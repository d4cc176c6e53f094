    /*
     * Declares an empty class with no fields or methods; nothing here runs.
     */
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class MrJack_ResetGameTool
    {
    }
