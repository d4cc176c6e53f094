/*
 * Static helpers used across the game. They cover deep copying through binary serialization,
 * random integers, and scaling coordinates from a 750×1334 design layout to the screen. They also
 * format int arrays and lists, shuffle or randomly assign lists, split numbers into digits, and
 * enumerate k-element combinations. The shuffle and assignment helpers draw every index through
 * Random, which builds a new seeded System.Random on each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

class Wonder_Tools
{
    /// <summary>
    /// The whole object graph must be serializable, or BinaryFormatter throws; the result shares no
    /// references with the input.
    /// </summary>
    public static T Clone<T>(T RealObject)
    {
        using (Stream objectStream = new MemoryStream())
        {
            //利用 System.Runtime.Serialization序列化与反序列化完成引用对象的复制
            IFormatter formatter = new BinaryFormatter();
            formatter.Serialize(objectStream, RealObject);
            // Serialization leaves the stream at its end, so it is rewound before reading the copy
            // back.
            objectStream.Seek(0, SeekOrigin.Begin);
            return (T)formatter.Deserialize(objectStream);
        }
    }
    public static int Random(int min, int max)
    {
        // min is inclusive and max exclusive, and Random(0, 0) returns 0; the seed is the first
        // four bytes of a fresh GUID.
        return new System.Random(BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0)).Next(min, max);
    }

    /// <summary>
    /// 将横坐标转为实际设备中的坐标（以750为原始设计参考）
    /// 原始坐标为（750*1334）
    /// </summary>
    public static float TransformToDeviceX(int x)
    {
        // The cast to float happens before dividing, so there is no integer truncation; x = 375 on
        // a 1125-pixel-wide screen gives 375 / 750 × 1125 = 562.5.
        return (float)x / 750 * Screen.width;
    }

    public static float TransformToDeviceY(int y)
    {
        return (float)y / 1334 * Screen.height;
    }

    public static string ArrayToString(int[] input)
    {
        // Null and empty arrays both print as "null"; {3, 1} prints as "[3,1]".
        if (input == null || input.Length == 0)
        {
            return "null";
        }
        string str = "[";
        for (int i = 0; i < input.Length; i++)
        {
            if (i == 0)
            {
                str += input[i].ToString();
            }
            else
            {
                str += "," + input[i].ToString();
            }
        }
        str += "]";
        return str;
    }

    public static string ListToString(List<int> input)
    {
        if (input == null)
        {
            return "null";
        }

        // Unlike ArrayToString, an empty list gives "" while only null gives "null".
        if (input.Count == 0)
        {
            return "";
        }

        string str = "[";
        for (int i = 0; i < input.Count; i++)
        {
            if (i == 0)
            {
                str += input[i].ToString();
            }
            else
            {
                str += "," + input[i].ToString();
            }
        }
        str += "]";
        return str;
    }

    /// <summary>
    /// Shuffles in place by repeatedly taking a random element from a shrinking copy and writing it
    /// to the next slot. For [1, 2, 3], drawing index 1 writes 2 to slot 0 and leaves [1, 3] to
    /// draw from, so every element lands exactly once.
    /// </summary>
    public static void RandomSort(List<int> targetList)
    {
        List<int> fixedList = new List<int>(targetList);
        int count = 0;
        while (fixedList.Count > 0)
        {
            int index = Wonder_Tools.Random(0, fixedList.Count);
            // While fixedList has items, Random(0, Count) always lands in range, so count advances
            // once per element placed.
            if (index >= 0 && index < fixedList.Count)
            {
                targetList[count] = fixedList[index];
                fixedList.RemoveAt(index);
            }
            count++;
        }
    }

    /// <summary>
    /// 根据一个集合 对另一个集合 随机赋值
    /// </summary>
    /// <param name="targetList"></param>
    /// <param name="fixedList"></param>
    public static void RandomAssign(List<int> targetList, List<int> fixedList)
    {
        // Draws without replacement. If targetList is longer than fixedList, the copy runs out,
        // Random(0, 0) returns 0, the range check fails, and the remaining target slots keep their
        // old values.
        List<int> copyList = new List<int>(fixedList);

        for (int i = 0; i < targetList.Count; i++)
        {
            int index = Wonder_Tools.Random(0, copyList.Count);
            if (index >= 0 && index < copyList.Count)
            {
                targetList[i] = copyList[index];

                copyList.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// 分割出各个数位表示的数字
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static List<int> SplitNum(int num)
    {
        // Digits come out least significant first, so 305 gives [5, 0, 3]; zero and negative
        // numbers give an empty list.
        List<int> list = new List<int>();

        int tempNum = num;

        if (tempNum > 0)
        {
            while (tempNum > 0)
            {
                list.Add(tempNum % 10);
                tempNum = tempNum / 10;
            }
        }

        return list;
    }

    /// <summary>
    /// 返回所有组合情况 dataList 给定数组 n 长度
    /// </summary>
    public static List<List<int>> CombinationSelect(int[] dataList, int n)
    {
        // For {1, 2, 3} with n = 2 the result is [1,2], [1,3], [2,3]; n = 0 yields one empty
        // combination, and n larger than the array yields none.
        List<List<int>> comblist = new List<List<int>>();
        CombinationSelect(dataList, 0, new int[n], 0, comblist);
        return comblist;
    }

    /// <summary>
    /// 求组合数
    /// </summary>
    /// <param name="dataList">被选择的数据集合</param>
    /// <param name="dataIndex">开始选择的数据下标</param>
    /// <param name="resultList">保存选择后的结果集合</param>
    /// <param name="resultIndex">保存在结果集合的数据下标</param>
    private static void CombinationSelect(int[] dataList, int dataIndex, int[] resultList, int resultIndex, List<List<int>> combList)
    {

        int resultLen = resultList.Length;
        int resultCount = resultIndex + 1;
        // When every slot is filled, the slots are copied into a new list, because the same
        // resultList array is overwritten by later branches.
        if (resultCount > resultLen)
        { //全部选择完时，输出组合结果
            List<int> item = new List<int>();
            for (int i = 0; i < resultList.Length; i++)
            {
                item.Add(resultList[i]);
            }
            combList.Add(item);
            return;
        }

        //递归选择下一个
        for (int i = dataIndex; i < dataList.Length + resultCount - resultLen; i++)
        {
            resultList[resultIndex] = dataList[i];
            CombinationSelect(dataList, i + 1, resultList, resultIndex + 1, combList);
        }
    }
}
