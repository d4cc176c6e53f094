/*
 * Runs the central table: the row of hero cards in objectHeroCards, indexed by hero id minus one,
 * and the slots for discarded heroes shown face down and face up. InitView clears tints and kill
 * and no-money markers, then records each card's size and local position, and ResetTableHero later
 * restores those positions. The current, killed and stolen-from hero ids use -1 for none. They
 * drive the markers and gate the kill and first steal animations, which are separate classes given
 * this panel and the target card. Cita_ScrollHeros performs the animation that switches between
 * heroes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Cita_PanelTable : MonoBehaviour
{
	/// <summary>
	/// A snapshot of one hero card, taken by SaveTableHeroOriginState. ResetTableHero restores
	/// postion from it.
	/// </summary>
	public class OriginCardState
	{
		public float width;

		public float height;

		public Vector3 postion = Vector3.one;
	}

	public Image[] abandonHeroDown;

	public Image[] abandonHeroUp;

	public Cita_ScrollHeros scrollHeros;

	public GameObject[] objectHeroCards;

	/// <summary>
	/// The Border image of each hero card, collected in Start in the same order as objectHeroCards.
	/// </summary>
	private Image[] imageBorders;

	private GameObject objectAnimHeroKill;

	/// <summary>
	/// The 1-based hero id passed to the last switch animation, or -1 before any switch and after
	/// ResetTableHero. The kill and first steal animations are skipped while it is -1.
	/// </summary>
	private int currentHeroId = -1;

	private int killedHeroid = -1;

	private int stealedHeroid = -1;

	private List<OriginCardState> originCardStateList;

	/// <summary>
	/// Every hero card needs a child named Border. The cards start hidden until a switch animation
	/// or UpdateCurrentHero shows them.
	/// </summary>
	private void Start()
	{
		imageBorders = new Image[objectHeroCards.Length];
		for (int i = 0; i < objectHeroCards.Length; i++)
		{
			imageBorders[i] = objectHeroCards[i].transform.Find("Border").GetComponent<Image>();
		}
		SetHerosVisible(visible: false);
	}

	public void InitView()
	{
		foreach (Image imageUp in abandonHeroUp)
		{
			imageUp.gameObject.SetActive(value: false);
		}
		foreach (Image imageDown in abandonHeroDown)
		{
			imageDown.gameObject.SetActive(value: false);
		}
		foreach (GameObject objectHeroCard in objectHeroCards)
		{
			objectHeroCard.transform.localScale = new Vector3(1f, 1f, 1f);
			objectHeroCard.GetComponent<Image>().color = Color.white;
			objectHeroCard.transform.Find("kill").gameObject.SetActive(value: false);
			objectHeroCard.transform.Find("nomoney").gameObject.SetActive(value: false);
		}
		killedHeroid = -1;
		stealedHeroid = -1;
		// Positions are recorded here, after the markers and scale are reset, for ResetTableHero
		// to restore.
		SaveTableHeroOriginState();
		scrollHeros.Init();
	}

	/// <summary>
	/// Face-down discards only switch on that many back images, capped at the slot count. Each
	/// face-up discard gets its hero sprite and greys out the matching table card. For example,
	/// showHeroRoles [4] fills abandonHeroUp[0] and tints objectHeroCards[3] to (177,177,177,187).
	/// </summary>
	public void UpdateAbandonHero()
	{
		Cita_TableData tableData = Cita_Game.Instance().GetTableData();
		if (tableData == null)
		{
			return;
		}
		for (int i = 0; i < tableData.hideHeroRoles.Count && i < abandonHeroDown.Length; i++)
		{
			abandonHeroDown[i].gameObject.SetActive(value: true);
		}
		for (int j = 0; j < tableData.showHeroRoles.Count; j++)
		{
			abandonHeroUp[j].sprite = Cita_SpriteManager.Instance().GetHeroSprite(tableData.showHeroRoles[j]);
			abandonHeroUp[j].gameObject.SetActive(value: true);
			objectHeroCards[tableData.showHeroRoles[j] - 1].GetComponent<Image>().color = new Color32(177, 177, 177, 187);
		}
	}

	/// <summary>
	/// A card gets the kill marker when its id matches the killed hero, otherwise no-money when it
	/// matches the stolen-from hero, otherwise both markers off. The first two branches only switch
	/// one marker on and leave the other marker as it was.
	/// </summary>
	public void UpdateTableHero()
	{
		for (int i = 0; i < objectHeroCards.Length; i++)
		{
			if (killedHeroid == i + 1)
			{
				objectHeroCards[i].transform.Find("kill").gameObject.SetActive(value: true);
			}
			else if (stealedHeroid == i + 1)
			{
				objectHeroCards[i].transform.Find("nomoney").gameObject.SetActive(value: true);
			}
			else
			{
				objectHeroCards[i].transform.Find("kill").gameObject.SetActive(value: false);
				objectHeroCards[i].transform.Find("nomoney").gameObject.SetActive(value: false);
			}
		}
	}

	public void HideAbandonHero()
	{
		for (int i = 0; i < abandonHeroDown.Length; i++)
		{
			abandonHeroDown[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < abandonHeroUp.Length; j++)
		{
			abandonHeroUp[j].gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Shows the cards and records nextHeroId at once, without waiting for the animation to finish.
	/// </summary>
	public void PlayAnimTableHero(int nextHeroId, Cita_ScrollHeros.EventOnAnimFinish onAnimFinish)
	{
		SetHerosVisible(visible: true);
		scrollHeros.PlayAnimSwitch(nextHeroId, onAnimFinish);
		currentHeroId = nextHeroId;
	}

	public void PlayAnimTableHeroKill(int targetHeroId, Cita_AnimHerosKill.EventOnAnimFinish onAnimFinish)
	{
		if (currentHeroId != -1)
		{
			// targetHeroId is 1-based, so it is reduced by one to index the card array.
			new Cita_AnimHerosKill(this, targetHeroId, objectHeroCards[targetHeroId - 1], onAnimFinish).Play();
		}
	}

	public void PlayAnimTableHeroSteal_1(int targetHeroId, Cita_AnimHeroSteal1.EventOnAnimFinish onAnimFinish)
	{
		if (currentHeroId != -1)
		{
			new Cita_AnimHeroSteal1(this, targetHeroId, objectHeroCards[targetHeroId - 1], onAnimFinish).Play();
		}
	}

	/// <summary>
	/// Unlike the kill and first steal animations, this one plays even when no current hero is set.
	/// </summary>
	public void PlayAnimTableHeroSteal_2(int targetHeroId, Cita_AnimHeroSteal2.EventOnAnimFinish onAnimFinish)
	{
		new Cita_AnimHeroSteal2(this, objectHeroCards[targetHeroId - 1], targetHeroId, onAnimFinish).Play();
	}

	public void PlayAnimTableHeroMagic(Transform transPlayer1, Transform transPlayer2, Transform transPlace1, Transform transPlace2, GameObject objectHandcards1, GameObject objectHandcards2, Cita_AnimHeroActionMagic.EventOnAnimFinish onAnimFinish)
	{
		new Cita_AnimHeroActionMagic(this, transPlayer1, transPlayer2, transPlace1, transPlace2, objectHandcards1, objectHandcards2, onAnimFinish).Play();
	}

	public void UpdateKilledHero(int heroid)
	{
		killedHeroid = heroid;
		UpdateTableHero();
	}

	public void UpdateStealedHero(int heroid)
	{
		stealedHeroid = heroid;
		UpdateTableHero();
	}

	/// <summary>
	/// Changes the displayed hero without the switch animation and leaves currentHeroId unchanged.
	/// </summary>
	public void UpdateCurrentHero(int heroid)
	{
		SetHerosVisible(visible: true);
		scrollHeros.UpdateCurrentHero(heroid);
	}

	public void SetHerosVisible(bool visible)
	{
		if (objectHeroCards != null)
		{
			foreach (GameObject objectHeroCard in objectHeroCards)
			{
				objectHeroCard.SetActive(visible);
			}
		}
	}

	public void DestroyAnimTableHeroKill()
	{
		Object.Destroy(objectAnimHeroKill);
	}

	public void SaveTableHeroOriginState()
	{
		originCardStateList = new List<OriginCardState>();
		if (objectHeroCards != null)
		{
			for (int i = 0; i < objectHeroCards.Length; i++)
			{
				float width = objectHeroCards[i].GetComponent<RectTransform>().rect.width;
				float height = objectHeroCards[i].GetComponent<RectTransform>().rect.height;
				OriginCardState originCardState = new OriginCardState();
				originCardState.width = width;
				originCardState.height = height;
				originCardState.postion = objectHeroCards[i].transform.localPosition;
				originCardStateList.Add(originCardState);
			}
		}
	}

	public int GetCurrentHeroId()
	{
		return currentHeroId;
	}

	/// <summary>
	/// Needs originCardStateList to hold an entry for every card, so InitView or
	/// SaveTableHeroOriginState must have run first. Only positions are restored here; InitView
	/// resets scale, tint and markers.
	/// </summary>
	public void ResetTableHero()
	{
		SetHerosVisible(visible: false);
		if (objectHeroCards != null)
		{
			for (int i = 0; i < objectHeroCards.Length; i++)
			{
				objectHeroCards[i].transform.localPosition = originCardStateList[i].postion;
			}
		}
		currentHeroId = -1;
		killedHeroid = -1;
		stealedHeroid = -1;
	}

	/// <summary>
	/// Returns the first face-down discard slot that is not active in the hierarchy, or null when
	/// every slot is showing.
	/// </summary>
	public Image GetUnVisbleAbandonHeroImage()
	{
		Image unvisibleImage = null;
		foreach (Image imageDown in abandonHeroDown)
		{
			if (!imageDown.gameObject.activeInHierarchy)
			{
				unvisibleImage = imageDown;
				break;
			}
		}
		return unvisibleImage;
	}
}
