/*
 * Shows a panel of seat-icon slots for the partners already on a ship's red-cost spots, and
 * previews the local player's icon in the next free slot. Show must run first: it caches the
 * ship's buttons and sets num, which BoardShip and CancelBoardShip read but never change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manila
{
	public class PirateBoardShip : MonoBehaviour
	{
		public Image[] imagePosition;//港口绑定船头像的UI
		public Sprite[] spritePartnerIcon;//小队头像数组
		private RedCostButton[] redCostButtons;
		/// <summary>
		/// Count of filled slots, and so also the index of the next free slot.
		/// </summary>
		public int num;//当前已登船人数

		public void Dismiss()
		{
			this.gameObject.SetActive(false);
		}
		
		public void Show(Ship ship)
		{
			for (int i=0;i<imagePosition.Length;i++)
			{
				imagePosition[i].gameObject.SetActive(false);
			}
			num = 0;
			
			//如果当前船队已停靠，则展示“已停靠”的头像
			
			redCostButtons = ship.GetGoods().GetRedCostButtons();

			// The panel only opens when there are at least as many slots as spots, so num never
			// indexes past imagePosition.
			if (imagePosition != null && redCostButtons != null && redCostButtons.Length <= imagePosition.Length)
			{
				//查看参数redCostButtons中的所有redCostButton，如果redCostButton不为空，则获取其所对应的partner
				for (int i=0;i<redCostButtons.Length;i++)
				{
					if (redCostButtons[i] != null)
					{
						Partner tempPartner = redCostButtons[i].GetPartner();
						
						if (tempPartner != null)
						{
							this.imagePosition[num].gameObject.SetActive(true);
							// Icons are picked by seat number, e.g. a partner in seat 2 shows
							// spritePartnerIcon[2], packed into consecutive slots.
							imagePosition[num].sprite = spritePartnerIcon[tempPartner.playerSeatnum];
							num++;
						}

					}
				}
				this.gameObject.SetActive(true);
			}
			
		}
		public void BoardShip()
		{
			if (redCostButtons != null)
			{
				// num is not advanced here, so CancelBoardShip clears exactly the slot this
				// preview filled.
				if (redCostButtons.Length != 0 && num < redCostButtons.Length)
				{
					imagePosition[num].gameObject.SetActive(true);
					imagePosition[num].sprite = spritePartnerIcon[MNL_MainGame.GetPlayer().GetPlayerInfo().seatnum];
				}
			}
		}

		public void CancelBoardShip()
		{
			if (redCostButtons != null)
			{
				if (redCostButtons.Length != 0 && num < redCostButtons.Length)
				{
					imagePosition[num].gameObject.SetActive(false);
					imagePosition[num].sprite = null;
				}
			}
		}
		
		
	}
    
}
