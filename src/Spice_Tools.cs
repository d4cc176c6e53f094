/*
 * Static helpers: a deep copy through BinaryFormatter, which needs every object in the graph to be
 * marked [Serializable]; a random integer; and conversion of 750 by 1334 layout coordinates to
 * screen pixels.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

class Spice_Tools{
	/// <summary>  
	/// 深拷贝任何对象  
	/// </summary>  
	public static T Clone<T>(T RealObject)
	{  
	    using (Stream stream = new MemoryStream())
	    {  
	        BinaryFormatter formatter = new BinaryFormatter();  
	        formatter.Serialize(stream, RealObject);  
	        stream.Seek(0, SeekOrigin.Begin);  
	        return (T)formatter.Deserialize(stream);  
	    }  
	} 

	//随机整数  min <= x  < max
	// UnityEngine.Random.Range随机数在编辑器下无法生成随机数，导致其无法工作
	public static int Random(int min, int max){
		// Each call seeds a new System.Random from the first four bytes of a fresh Guid, so calls
		// do not share one sequence.
		byte[] buffer = System.Guid.NewGuid().ToByteArray();
		int inow=BitConverter.ToInt32(buffer, 0);
		var rd=new System.Random(inow);

		return rd.Next(min,max);
	}

	// 将在750*1334的画布中定位的坐标转换到实际设备上
	public static float TransformToDeviceX(int x){
		return x / 750f * Screen.width;
	}

	// 将在750*1334的画布中定位的坐标转换到实际设备上
	public static float TransformToDeviceY(int y){
		return y / 1334f * Screen.height;
	}
}
