using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A card on the table or in a view. cardFrom says where it lies: 1-3 the face-up rows (slot
/// showCardIndex), 4 the local player's wanted cards, 5-7 the face-down decks. The card's own
/// EventTrigger reports a tap (views disable it); a tap hands the card to callback_click.
/// </summary>
public class Gizmos_CardControl : MonoBehaviour
{
    public Image cardImage;
    public Image typeImage;
    public Image skillImage;
    public Image numImage;
    /// <summary>One star per point of score from slot 0; slot 8 marks a full-colour card.</summary>
    public List<GameObject> stars;
    public GameObject bg_hightlight;

    [HideInInspector]
    public Gizmos_CardBean cardBean;
    [HideInInspector]
    public int cardFrom;
    [HideInInspector]
    public int showCardIndex;
    public Action<Gizmos_CardControl> callback_click;

    void Awake()
    {
        if (stars == null || stars.Count == 0)
        {
            stars = new List<GameObject>();
            for (int i = 0; i < 9; i++)
            {
                GameObject star = transform.Find("Stars/Star" + i).gameObject;
                star.SetActive(false);
                stars.Add(star);
            }
        }
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
        entry.callback.AddListener((data) => Btn_Card_Click());
        trigger.triggers.Add(entry);
    }

    public void Btn_Card_Click()
    {
        if (callback_click != null)
            callback_click(this);
    }
}
