/*
 * Shows a reaction image and sound for trade outcomes. The component is found once under
 * Canvas/PanelEmoji and cached in a static field, which is cleared on destroy so a reloaded scene
 * finds its own panel. Only the union reaction hides itself, after three seconds; the others stay
 * until Dismiss is called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class Art_PanelEmoji : MonoBehaviour
{
    /// <summary>
    /// Needs at least five sprites: indexes 0 to 2 for the fixed reactions, and 3 or 4 for a failed
    /// buy.
    /// </summary>
    public Sprite[] spriteEmoji;
    public Image imageEmoji;
    private static Art_PanelEmoji instance;
    public static Art_PanelEmoji Instance()
    {
        if (instance == null && GameObject.Find("Canvas") != null)
        {
            instance = GameObject.Find("Canvas/PanelEmoji").GetComponent<Art_PanelEmoji>();
        }
        return instance;
    }
    private void Awake()
    {
        Instance();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public void ShowEmoji(Art_EmojiType type)
    {
        switch (type)
        {
            case Art_EmojiType.SELL_SUCCESS:
                imageEmoji.sprite = spriteEmoji[0];
                Art_AudioManager.Instance.PlayGameSound("Sound_Emoji_SellSuccess");
                break;
            case Art_EmojiType.BUY_SUCCESS:
                imageEmoji.sprite = spriteEmoji[1];
                Art_AudioManager.Instance.PlayGameSound("Sound_Emoji_BuySuccess");
                break;
            case Art_EmojiType.CARD_UNION:
                imageEmoji.sprite = spriteEmoji[2];
                Art_AudioManager.Instance.PlayAnimSound("Sound_Emoji_BidUnion");
                StartCoroutine(ClosedEmoji());
                break;
            case Art_EmojiType.BUY_FAIL:
                // Integer Random.Range excludes its upper bound, so this picks 3 or 4.
                int ran = Random.Range(3, 5);
                imageEmoji.sprite = spriteEmoji[ran];
                if (ran == 3)
                {
                    Art_AudioManager.Instance.PlayGameSound("Sound_Emoji_BuyFail");
                }
                else
                {
                    Art_AudioManager.Instance.PlayGameSound("Sound_Emoji_Frantic");
                }
                break;
        }
        // A type not handled by the switch still shows the image, using whatever sprite was last
        // set.
        imageEmoji.gameObject.SetActive(true);
    }
    /// <summary>
    /// 关闭
    /// </summary>
    private IEnumerator ClosedEmoji()
    {
        yield return new WaitForSeconds(3.0f);
        Dismiss();
    }
    public void Dismiss()
    {
        imageEmoji.gameObject.SetActive(false);
    }
}
