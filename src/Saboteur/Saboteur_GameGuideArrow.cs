using DG.Tweening;
using UnityEngine;

namespace Saboteur
{
	public class Saboteur_GameGuideArrow : MonoBehaviour
	{
		private Tween tw;
		/// <summary>
		/// Position captured on enable; restored on disable.
		/// </summary>
		private Vector3 localPosition;
		// Use this for initialization
		private void OnEnable()
		{
			//得到本地坐标
			localPosition = transform.localPosition;
			//y轴浮动 y轴原始坐标+10  持续时间0.5=   动画结束后回到起点   动画循环类型：PingPong - 在两个值之间来回变化（反复切换
			tw=transform.DOLocalMoveY(transform.localPosition.y + 10, 0.5f).SetLoops(-1, LoopType.Yoyo);
		}
		/// <summary>
		/// Kill the loop before restoring, or a live tween would keep moving the arrow away from
		/// its saved spot.
		/// </summary>
		private void OnDisable()
		{
			//杀死动画
			tw.Kill();
			//还原本地坐标
			transform.localPosition = localPosition;
		}
	}
}
