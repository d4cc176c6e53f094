/*
 * Test scene driver: on start it gives the table card its sprites, turns it face down and plays
 * the flip animation; ShowPanelSeeOrBuildEraCards opens the viewing panel with six fixed card
 * numbers.
 */
using UnityEngine;

public class Duel_GameTest : MonoBehaviour
{
    /// <summary>
    /// 查看或建造时代卡面板
    /// </summary>
    public Duel_PanelSeeOrBuildEraCards panelSeeOrBuildEraCards;
    /// <summary>
    /// 桌面时代卡
    /// </summary>
    public Duel_TableEraCard tableEraCard;
    public Sprite spriteFront;
    public Sprite spriteBack;

    public void ShowPanelSeeOrBuildEraCards()
    {
        int[] cardNos = { 112, 110, 108, 106, 104, 102 };
        panelSeeOrBuildEraCards.Show(cardNos, Duel_PanelSeeOrBuildEraCards.SeeOrBuildType.SeeEraCard);
    }

    void Start()
    {
        tableEraCard.eraCard.SetCardSprites(spriteFront, spriteBack);
        tableEraCard.eraCard.DisplayFront(false);
        Duel_AnimTurnEraCard anim = new Duel_AnimTurnEraCard(this, tableEraCard);
        anim.Play();
    }

    /// <summary>
    /// Comparison for descending order: for a = 3, b = 5 it returns 5.CompareTo(3) = 1, so 5 sorts
    /// before 3.
    /// </summary>
    public int SortResource(int a, int b)
    {
        return b.CompareTo(a);
    }

    void Test()
    {

    }

}
