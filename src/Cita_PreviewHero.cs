/*
 * Press-and-hold enlargement for a hero image. On pointer down it saves the position, scale and
 * sibling order, tweens the image in the previeWard direction and scales it by scaleSize. On
 * pointer up it tweens the image back. Update blocks a new press for 0.5 s after the last one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Cita_PreviewHero : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
{
	public Cita_PrevieWard previeWard = Cita_PrevieWard.CENTER;

	public float scaleSize = 2.5f;

	public bool clickeEnlarge = true;

	public bool isClickedDown;

	private Vector3 position;

	private Vector3 localScale;

	private float clickTime;

	private int sibling_index;

	private bool isEnable = true;

	/// <summary>
	/// isEnable stays false for 0.5 seconds after each press, so a press at t=3.0 blocks presses
	/// until after t=3.5.
	/// </summary>
	private void Update()
	{
		if (Time.time - clickTime <= 0.5f)
		{
			isEnable = false;
		}
		else
		{
			isEnable = true;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!isEnable || !clickeEnlarge || !Cita_Game.Instance().IsRunMode(RunMode.Online, RunMode.Single, RunMode.Watch))
		{
			return;
		}
		Cita_AudioManager.Instance.PlaySoundGameCommon("music_button_common");
		// A parent HorizontalLayoutGroup is disabled so it does not reposition the moved image,
		// and nothing in this class enables it again.
		HorizontalLayoutGroup componentInParent = base.transform.GetComponentInParent<HorizontalLayoutGroup>();
		if (componentInParent != null)
		{
			componentInParent.enabled = false;
		}
		isClickedDown = true;
		clickTime = Time.time;
		position = base.transform.position;
		localScale = base.transform.localScale;
		sibling_index = base.transform.GetSiblingIndex();
		Transform transform = GameObject.Find("Canvas").transform;
		switch (previeWard)
		{
		case Cita_PrevieWard.UP:
			// Offsets are multiplied by the Canvas scale. For example, with a Canvas scale of 0.5,
			// UP moves the image by 20 world units and DOWN by 50.
			base.transform.DOMoveY(position.y + 40f * transform.localScale.y, 0.2f);
			break;
		case Cita_PrevieWard.DOWN:
			base.transform.DOMoveY(position.y - 100f * transform.localScale.y, 0.2f);
			break;
		case Cita_PrevieWard.LEFT:
			base.transform.DOMoveX(position.x + 40f * transform.localScale.x, 0.2f);
			break;
		case Cita_PrevieWard.RIGHT:
			base.transform.DOMoveX(position.x - 40f * transform.localScale.x, 0.2f);
			break;
		}
		// The image is drawn last among its siblings so the enlarged image covers its neighbours.
		// The earlier index saved above is restored on release.
		base.transform.SetAsLastSibling();
		float num = scaleSize;
		base.transform.DOScale(new Vector3(num, num, num), 0.2f);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// Only undoes a press that passed the checks in OnPointerDown.
		if (isClickedDown)
		{
			isClickedDown = false;
			base.transform.DOScale(localScale, 0.2f);
			base.transform.DOMove(position, 0.2f);
			base.transform.SetSiblingIndex(sibling_index);
		}
	}
}
