/*
 * Pans and pinch-zooms targetTransform from touch input each frame, but only while isOpen is set.
 * Update sends two-finger moves to PhoneScale and one-finger drags to PhoneMove. The two share
 * oldDistance. Update resets it to zero whenever fewer than two touches are down, so the next
 * pinch records a baseline before it scales anything. Panning clamps the position to xRange and
 * yRange. Scaling clamps the x scale to the range minSize to maxSize.
 */
using UnityEngine;

public class MapScaler : MonoBehaviour
{
	public bool isOpen;//是否开启缩放，建造界面不能开启。
	
	public Transform targetTransform;
	public float maxSize;
	public float minSize;
	/// <summary>
	/// Index 0 is the lower bound and index 1 the upper bound. The same holds for yRange. Arrays
	/// with fewer than two entries throw IndexOutOfRangeException on the first pan.
	/// </summary>
	public float[] xRange;
	public float[] yRange;


	void Start()
	{
		//开启多点
		Input.multiTouchEnabled = true;
	}
	
	void Update()
	{
		if (isOpen)
		{
			if (Input.touchCount > 1)//多点触控时，根据俩点偏移量缩放地图大小
			{
				// Only one of the two fingers needs to have moved. If both fingers are stationary,
				// the pair is skipped and oldDistance keeps its last value.
				if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved)
				{
					PhoneScale(Input.touches[0].position, Input.touches[1].position);
				}
			}
			else
			{
				// Clearing this here ends the current pinch, so lifting one finger cannot cause a
				// jump in scale on the next pinch.
				oldDistance = 0;

				//单点时，按偏移量移动地图
				if (Input.touchCount == 1)
				{
					if (Input.touches[0].phase == TouchPhase.Moved)
					{
						PhoneMove(Input.touches[0].deltaPosition);
					}
				}
			}
		}
	}

	#region 移动
	
	void PhoneMove(Vector3 dp)
	{
		if (dp != Vector3.zero)
		{
			//计算填充速度为屏幕偏移量与缩放倍数和帧时间的乘积。
			var fixV = targetTransform.position;
			// With a drag of 10 pixels in x, a deltaTime of 0.02 and a scale of 2, the map moves
			// 10*0.02*2*0.2 = 0.08 units.
			fixV  += dp * Time.deltaTime * targetTransform.localScale.x * 0.2f;
			targetTransform.position = fixV;
			
			//移动边界限制
			if (targetTransform.position.x < xRange[0])
			{
				Vector3 v = targetTransform.position;

				v.x = xRange[0];
				targetTransform.position = v;
			}
			// Position is read back as a Vector3 copy, so each bound clamps its own copy and
			// assigns it back to the transform.
			if (targetTransform.position.x > xRange[1])
			{
				Vector3 v = targetTransform.position;

				v.x = xRange[1];
				targetTransform.position = v;
			}
			
			if (targetTransform.position.y < yRange[0])
			{
				Vector3 v = targetTransform.position;
				
				v.y = yRange[0];
				targetTransform.position = v;
			}
			if (targetTransform.position.y > yRange[1])
			{
				Vector3 v = targetTransform.position;
				
				v.y = yRange[1];
				targetTransform.position = v;
			}
		}
	}


	void PCMove()
	{
		if (Input.GetAxis("Fire1") > 0)
		{
			var  fixS = targetTransform.localScale.x * 0.2f;
			
			targetTransform.Translate(Vector3.right * Input.GetAxis("Mouse X") * fixS);
			Vector3 fixPostion = targetTransform.position;

			if (fixPostion.x < xRange[0])
			{
				fixPostion.x = xRange[0];
				targetTransform.position = fixPostion;
			}
			if (fixPostion.x > xRange[1])
			{
				fixPostion.x = xRange[1];
				targetTransform.position = fixPostion;
			}
			
			targetTransform.Translate(Vector3.up * Input.GetAxis("Mouse Y") * fixS);
			fixPostion = targetTransform.position;
			if (fixPostion.y < yRange[0])
			{
				fixPostion.y = yRange[0];
				targetTransform.position = fixPostion;
			}
			if (fixPostion.y > yRange[1])
			{
				fixPostion.y = yRange[1];
				targetTransform.position = fixPostion;
			}
		}
		
		if (Input.GetKeyUp(KeyCode.Space))
		{
			Vector3 fixPostion = targetTransform.position;
			fixPostion.x = 0;
			fixPostion.y = 0;
			targetTransform.position = fixPostion;
			targetTransform.localScale = new Vector3(1, 1, 1);
		}
	}

	/// <summary>
	/// This sets the position directly and skips the xRange and yRange clamping that PhoneMove
	/// applies.
	/// </summary>
	public void MoveToPosition(Vector3 toPosition)
	{
		targetTransform.position = toPosition;
	}
	#endregion
	
	#region 缩放
	float oldDistance;

	/// <summary>
	///缩放地图，初始坐标点为锚点。
	/// </summary>
	void PhoneScale(Vector2 a,Vector2 b)
	{
		var distance = Vector2.Distance(a, b);
		// A near-zero value marks the first frame of a pinch. That frame only stores the finger
		// spacing.
		if (Mathf.Abs(oldDistance) < 0.001f)
		{
			oldDistance = distance;
			return;
		}

		// If the fingers move from 300 to 400 pixels apart, fixV is 0.1 and the scale grows by
		// 0.1.
		var fixV = (distance - oldDistance) / 1000;
		
		targetTransform.localScale += new Vector3(fixV, fixV, 0);

		// Only the x scale is checked. Clamping also sets z to 1.
		if (targetTransform.localScale.x < minSize)
		{
			targetTransform.localScale = new Vector3(minSize, minSize, 1);
		}

		if (targetTransform.localScale.x > maxSize)
		{
			targetTransform.localScale = new Vector3(maxSize, maxSize, 1);
		}
		oldDistance = distance;
	}
	
	void PCScale()
	{
		//屏幕鼠标滚轮偏移量
		var d = Input.GetAxis("Mouse ScrollWheel");
		if (Mathf.Abs(d) > 0.05f)
		{
			targetTransform.localScale += new Vector3(d, d, 0);

			if (targetTransform.localScale.x < minSize)
			{
				targetTransform.localScale = new Vector3(minSize, minSize, 1);
			}

			if (targetTransform.localScale.x > maxSize)
			{
				targetTransform.localScale = new Vector3(maxSize, maxSize, 1);
			}
		}
	}
	#endregion
	

}
