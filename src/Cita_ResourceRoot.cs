/*
 * Holds prefab references, assigned in the Unity inspector, for audio, cards, hero cards, the
 * robot, and the score, coin, crown, hero and steal animations.
 */
using UnityEngine;

public class Cita_ResourceRoot : MonoBehaviour
{
	public GameObject prefab_AudioManager;

	public GameObject prefab_AnimScoreRise;

	public GameObject prefab_HandCard;

	public GameObject prefab_AnimCardSplode;

	public GameObject prefab_AnimHeroSteal;

	public GameObject prefab_AnimCard;

	public GameObject prefab_AnimCoin;

	public GameObject prefab_AnimCardBack;

	public GameObject prefab_AnimCrown;

	public GameObject prefab_ImageHeroCard;

	public GameObject prefab_AnimHero;

	public GameObject prefab_AnimCardBackStack;

	public GameObject prefab_Cita_Robot;
}
