using UnityEngine;

/// <summary>
/// An innocent card of the card list; the list names each card after its character, which gives
/// the kind when the prefab does not set it.
/// </summary>
public class MrJack_InnocentRoleCard : MonoBehaviour
{
    public ChessUnitKind chessUnitKind;

    void Awake() { KindFromName(); }
    void Start() { KindFromName(); }

    void KindFromName()
    {
        ChessUnitKind kind;
        if (chessUnitKind == ChessUnitKind.Other && System.Enum.TryParse(name, out kind))
        {
            chessUnitKind = kind;
        }
    }
}
