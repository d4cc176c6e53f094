/*
 * Shows up to five develop cards as child images, opens a card's details when its slot is clicked,
 * and hides a slot once that card has been built. InitCardInfo has to run first with exactly five
 * ids. Slot i is child i and its image object is named "Image"+i. A value of -1 marks an empty
 * slot, and both InitCardInfo and BuildFinished rely on it.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Duel_PanelRightDevelop : MonoBehaviour
{
    [SerializeField]
    private Duel_PanelSeeDevelopCard panelSeeDevolopCard;

    private int[] cardIds = new int[5];

    public void InitCardInfo(int[] cardIds)
    {
        // Any array whose length is not exactly five is ignored, and the previous ids stay in
        // place.
        if ( cardIds == null || cardIds.Length != 5 )
        {
            return;
        }

        // Only the array reference is stored, so the -1 writes made by BuildFinished also show up
        // in the caller's array.
        this.cardIds = cardIds;
        // The loop runs over the child count, so the hierarchy is expected to have at most five
        // children, one per slot.
        for ( int i = 0; i < transform.childCount; i++ )
        {
            Image imageIea = transform.GetChild( i ).Find( "Image" + i ).GetComponent<Image>();
            if ( cardIds[i] != -1 )
            {
                imageIea.gameObject.SetActive( true );
                imageIea.sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelop( cardIds[i] );
            }
            else
            {
                imageIea.gameObject.SetActive( false );
            }
        }
    }

    public void OnClickListener(int index)
    {
        if ( index >= 0 && index < cardIds.Length )
        {
            panelSeeDevolopCard.ShowDevelopCard( cardIds[index] );
        }

        Duel_AudioManager.Instance.PlayOperateSound( "Sound_CommoButtonClick" );
    }

    public void BuildFinished(int cardId)
    {
        if ( cardId <= 0 )
        {
            return;
        }

        for ( int i = 0; i < cardIds.Length; i++ )
        {
            // Every slot holding cardId is cleared, not just the first match.
            if ( cardId == cardIds[i] )
            {
                transform.GetChild( i ).Find( "Image" + i ).gameObject.SetActive( false );
                cardIds[i] = -1;
            }
        }
    }

}
