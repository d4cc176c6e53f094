/*
 * Opens a detail view for one develop card with its highlighted sprite and description, and tells
 * Duel_Game that the panel is open. Closing hides the view, plays the click sound and reports the
 * panel as closed.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class Duel_PanelSeeDevelopCard : MonoBehaviour
{
    [SerializeField]
    private Text textDescription;

    public void ShowDevelopCard(int cardid)
    {
        // An id of zero or below leaves the panel untouched and hidden.
        if ( cardid <= 0 )
        {
            return;
        }

        gameObject.SetActive( true );

        transform.Find( "Content/Image" ).GetComponent<Image>().sprite = Duel_Game.Instance().GetSpriteManager().GetSpriteDevelopLight( cardid );
        textDescription.text = Duel_Create_DevelopCard.Instance().GetDevelopCardData( cardid ).description;

        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose( true );
    }

    public void OnClick_Close()
    {
        Dismiss();

        Duel_AudioManager.Instance.PlayOperateSound( "Sound_CommoButtonClick" );
        Duel_Game.Instance().UpdateTableEraCardStatePanelShowOrClose( false );
    }

    private void Dismiss()
    {
        gameObject.SetActive( false );
    }

}
