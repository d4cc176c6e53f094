/*
 * Plain pair of a goods flag and a goods price.
 */
using UnityEngine;

namespace Manila{
public class GoodsData {
	public int GoodsFlag;
	public int GoodsPrice;
}
}
