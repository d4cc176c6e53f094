/*
 * Generic helpers: a deep copy made by a binary serialization round trip, and a random integer
 * from a freshly seeded generator.
 */
using System;


using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
internal class Cita_Tools
{

	public static T Clone<T>(T RealObject)
	{
		using (Stream objectStream = new MemoryStream())
		{
			//利用 System.Runtime.Serialization序列化与反序列化完成引用对象的复制
			IFormatter formatter = new BinaryFormatter();
			formatter.Serialize(objectStream, RealObject);
			// Rewind to the start so deserializing reads what was just written; every type in the
			// object graph must be serializable or Serialize throws.
			objectStream.Seek(0, SeekOrigin.Begin);
			return (T)formatter.Deserialize(objectStream);
		}
	}

	public static int Random(int min, int max)
    {
		Random _random = new Random(BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0));
		// max is exclusive: Random(0, 3) yields 0, 1 or 2.
		return _random.Next(min, max);//产生min和max之间的随机数.每次打开获得的值都不相同.
	}
}
