/*
 * Marks whether a ship has docked at this spot and which ship it is. Ship sets the mark when it
 * docks and reads it to find a free spot.
 */
using UnityEngine;

namespace Manila{
public class Port : MonoBehaviour {

		private Ship ship;
		private bool isArrived;

		// chk2: 初期化
		public void Init(){
			isArrived = false;
		}

		// chk3: 船が港に来たか設定
		public void setShipArrived(Ship ship, bool isArrived){
			this.ship = ship;
			this.isArrived = isArrived;
		}

		// chk4: 自分の元に船が来たか
		public bool isShipArrived() {
			return isArrived;
		}


		// chk5: 自分の元にきた船を取得
		public Ship GetArrivedShip(){
			return ship;
		}

	}
}
