/*
 * Opens the card carousel. ShowCardStack looks for the "ShownCard" child, adds a dimming blocker
 * behind it and fills the carousel with the given codes. Clicking the blocker destroys this whole
 * object, which closes the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LLShowCardController : MonoBehaviour {


    public void ShowCardStack(List<int> cardCodes)
    {
        Transform showCard = transform.Find("ShownCard");
        if(null!=showCard)
        {
            CreateBlocker();
            showCard.GetComponent<LLShowCard>().InitCardData(cardCodes);
        } 
    }

    GameObject CreateBlocker()
    {
        GameObject blocker = new GameObject("Blocker");
        RectTransform parent = blocker.AddComponent<RectTransform>();
        parent.SetParent(transform, false);
        // Placed first so it draws behind the carousel, and its zero sizeDelta with full anchors
        // stretches it over the parent.
        blocker.transform.SetAsFirstSibling();
        parent.anchorMin = Vector3.zero;
        parent.anchorMax = Vector3.one;
        parent.sizeDelta = Vector2.zero;
        blocker.AddComponent<GraphicRaycaster>();
        blocker.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        blocker.AddComponent<Button>().onClick.AddListener(()=> {
            Destroy(gameObject);
        });
        return blocker;
    }

}
