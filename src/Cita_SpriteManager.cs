/*
 * Holds sprite arrays set on a SpriteManager object and returns a sprite by index, falling back to
 * element 0 for ids outside the array. The instance is found by name on first use and stays null
 * if no such object exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cita_SpriteManager : MonoBehaviour
{
	private static Cita_SpriteManager instance;

	public Sprite[] heros;
	public Sprite[] cards;
	public Sprite[] skills;

	public Sprite bgBuildCardSelf;

	public static Cita_SpriteManager Instance()
	{
		if (instance == null)
		{
			GameObject spriteManager = GameObject.Find("SpriteManager");
			if (spriteManager != null)
			{
				instance = spriteManager.GetComponent<Cita_SpriteManager>();
			}
		}
		return instance;
	}

	public Sprite GetHeroSprite(int heroid)
	{
		// The fallback itself indexes element 0, so each array must be non-empty.
		if (heroid < 0 || heroid >= heros.Length)
		{
			return heros[0];
		}
		return heros[heroid];
	}

	public Sprite GetCardSprite(int cardid)
	{
		if (cardid < 0 || cardid >= cards.Length)
		{
			return cards[0];
		}
		if (cardid <= 0)
		{
			return cards[0];
		}
		return cards[cardid];
	}

	public Sprite GetBgBuildCardSelf()
	{
		return bgBuildCardSelf;
	}

	public Sprite GetSkillSprite(int skillid)
	{
		if (skillid < 0 || skillid >= skills.Length)
		{
			return skills[0];
		}
		return skills[skillid];
	}
}
