/*
 * Draws a trader card for a player. Init looks up the card's data by id and collects the Image
 * under each child of "Region" as an icon slot. It then sets the card's own Image to its design
 * sprite and, by card type, fills the slots with UpdateProduce, UpdateUpgrade or UpdateTransform.
 * Each fill method walks the slots from 0 in order, gives each shown slot a sprite from the sprite
 * manager's card spice list and switches it on, then switches off the rest of the first nine
 * slots. Init must run before any fill method, because the fill methods use the slot array it
 * builds.
 */
using UnityEngine;
using UnityEngine.UI;
public class Spice_PlayerTraderCard : MonoBehaviour
{
    /// <summary>
    /// Icon slots in the child order of "Region". The fill methods touch slots 0 to 8, so Region
    /// needs at least nine children that carry an Image.
    /// </summary>
    private Image[] imageIcons;
    private Spice_CardData cardData;
    public void Init(int traderCardid)
    {
        cardData = Spice_CardHelper.Instance().GetCardDataByID(traderCardid);
        Transform transformRegion = transform.Find("Region");
        imageIcons = new Image[transformRegion.childCount];
        for (int i = 0; i < transformRegion.childCount; i++)
        {
            imageIcons[i] = transformRegion.GetChild(i).GetComponent<Image>();
        }
        transform.GetComponent<Image>().sprite = Spice_SpriteManager.Instance().GetTraderCardDesignByID(cardData.ID);
        // Card types other than 0, 1 and 2 fill no slots, so the icons stay as the prefab had
        // them.
        switch (cardData.type)
        {
            case 0: //生产
                Spice_SpiceGroup spiceGroup = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
                UpdateProduce(spiceGroup);
                break;
            case 1: //升级
                // int.Parse throws a FormatException if content1 is not a whole-number string.
                int num = int.Parse(cardData.content1);
                UpdateUpgrade(num);
                break;
            case 2: //变形
                Spice_SpiceGroup spiceGroup1 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content1);
                Spice_SpiceGroup spiceGroup2 = Spice_CardHelper.Instance().GetSpiceGroup(cardData.content2);
                UpdateTransform(spiceGroup1, spiceGroup2);
                break;
            default:
                break;
        }
    }
    public void UpdateProduce(Spice_SpiceGroup spiceGroup)
    {
        // index starts at -1 and is raised before each use, so it always names the last slot
        // filled. Colours go in the fixed order yellow, red, green, brown, as card spice sprites 0
        // to 3. For example, 2 yellow and 1 red fill slots 0, 1 and 2, and the last loop hides
        // slots 3 to 8.
        int index = -1;
        for (int i = 0; i < spiceGroup.yellow_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.red_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.green_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup.brown_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        // Hides every slot after the last filled one, up to slot 8. A group with more icons than
        // Region has children throws IndexOutOfRangeException in the loops above.
        for (int i = index + 1; i < 9; i++)
        {
            index = index + 1;
            imageIcons[index].gameObject.SetActive(false);
        }
    }
    public void UpdateUpgrade(int num)
    {
        // Slot 0 always gets card spice sprite 4, then num slots get sprite 6. With num 3, slots 0
        // to 3 show and 4 to 8 are hidden; with num 0, only slot 0 shows.
        int index = -1;
        index = index + 1;
        imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(4);
        imageIcons[index].gameObject.SetActive(true);
        for (int i = 0; i < num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(6);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = index + 1; i < 9; i++)
        {
            index = index + 1;
            imageIcons[index].gameObject.SetActive(false);
        }
    }
    public void UpdateTransform(Spice_SpiceGroup spiceGroup1, Spice_SpiceGroup spiceGroup2)
    {
        // Lays out the first group, then one card spice sprite 5, then the second group, all in
        // one run of slots. For example, a first group of 2 yellow and a second of 1 red puts
        // yellow in slots 0 and 1, sprite 5 in slot 2 and red in slot 3, and hides 4 to 8.
        int index = -1;
        for (int i = 0; i < spiceGroup1.yellow_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.red_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.green_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup1.brown_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        // Sprite 5 is placed even when the first group is empty, in which case it takes slot 0.
        index = index + 1;
        imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(5);
        imageIcons[index].gameObject.SetActive(true);
        for (int i = 0; i < spiceGroup2.yellow_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(0);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.red_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(1);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.green_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(2);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = 0; i < spiceGroup2.brown_num; i++)
        {
            index = index + 1;
            imageIcons[index].sprite = Spice_SpriteManager.Instance().GetCardSpiceSprite(3);
            imageIcons[index].gameObject.SetActive(true);
        }
        for (int i = index + 1; i < 9; i++)
        {
            index = index + 1;
            imageIcons[index].gameObject.SetActive(false);
        }
    }
}
