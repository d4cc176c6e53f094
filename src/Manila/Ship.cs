/*
 * Moves one ship piece along a numbered route and into a port or wreck, and lights the channel
 * where it stops. Awake finds 17 channel markers and six Port spots by scene path, three ports
 * followed by three wrecks. It also records the starting transform that ResetShip restores.
 * nextMove adds steps to currentChannel. It either tweens the ship to that channel or, past
 * channel 13, docks it at the first free port through a three-step DOTween sequence that ends by
 * raising onArrivedPortEvent. RestoreScence places the ship directly from server data, without
 * animation. Init must supply the panel that a click opens.
 */
using UnityEngine;
using DG.Tweening;

namespace Manila{
public class Ship : MonoBehaviour {

		// pre
		private Vector3 initPosition = new Vector3(0, 0, 0);
		private Quaternion initRotation = new Quaternion(0, 0, 0, 0);
		// pre
		public delegate void EventHandler(Ship self);
   		// 港に着いた場合の event
   		public event EventHandler onArrivedPortEvent;
		
   		// 海溝に着いた場合の event
   		public event EventHandler onArrivedWreckEvent;
		
		// 3つの海域(港)
		public const int PORT_LENGTH = 3;

		// 3つの海溝
		public const int WRECK_LENGTH = 3;

		// 13区間
		public const int CHANNEL_LENGTH = 13;

		

		// 駒を船に置くパネル
		private PanelPutPartnerToShip panelPutPartnerToship;

		// 船のID
		public int id;
		
		// 港へ行ける航路
		private GameObject[] channels;
		
		// 全ての港
		private Port[] ports;
		
		// 積んでいる商品
		private Goods goods;

		// 現在の航路
		private int currentChannel;
		
		// 到着港のIndex
		private int portIndex;

		// 船がゴールに着いたか
		private bool isMoveComplete;
		
		// 港に着いたか
		private bool isArrivedPort;
		
		// 海賊に動かされた船
		private bool isPirateRobbery;

		// 動作シーケンス
		private Sequence seq;
		
		// USE AUDIO SOURCE
		AudioSource audioSource;

		// Use this for initialization
		public void Init(PanelPutPartnerToShip panelPutPartnerToship){
			
			this.panelPutPartnerToship = panelPutPartnerToship;
		}

		// 起動時処理
		void Awake() {
			
			//船の初期化
			channels = new GameObject[17];
			// Channels 0 to 13 are route steps, and 14 to 16 are the approach points for ports 0
			// to 2. The ports array holds portA to portC at indices 0 to 2 and wreckA to wreckC at
			// indices 3 to 5.
			ports = new Port[6];
			
			// A channel whose object is missing from the scene stays null; SetChannelLight ignores
			// such entries.
			for (int i = 0; i < channels.Length; i++) {
				
				// 流道を全部取る
				channels[i] = GameObject.Find("/Game/Channel/channel"+i);
			}

			// 3つの海域（SeaPort A B C）,3つの海溝（Wreck A B C）
			ports[0] = GameObject.Find("/Game/SeaPort/portA").GetComponent<Port>();
			ports[1] = GameObject.Find("/Game/SeaPort/portB").GetComponent<Port>();
			ports[2] = GameObject.Find("/Game/SeaPort/portC").GetComponent<Port>();
			ports[3] = GameObject.Find("/Game/Wreck/wreckA").GetComponent<Port>();
			ports[4] = GameObject.Find("/Game/Wreck/wreckB").GetComponent<Port>();
			ports[5] = GameObject.Find("/Game/Wreck/wreckC").GetComponent<Port>();
			
			
			// pre
			initRotation = transform.rotation;
			// Captured before any movement, so ResetShip can return the ship to exactly this spot.
			initPosition = transform.position;

			// Ship 设定为不可用
			SetStayOnShipEnable(false);

		}

		// アニメーションを全部消し去る
		public void DoKill(){
			
			// kill transform
			transform.DOKill();
			
			// seqが"NULL"以外なら消す
			if(seq != null) {
				// Setting seq to null after killing it means a later DoKill skips the sequence
				// instead of killing it a second time.
				seq.Kill();
				seq = null;
			}
			
			// SE停止
			StopSound();
			
		}
		
		// 位置復帰
		public void ResetShip(){
			
			// アニメーションを全部消し去る
			DoKill();
			
			//船の向き・位置を初期条件にリセットする
			transform.rotation = initRotation;
			transform.position = initPosition;
			
			//船の航路情報をリセット
			currentChannel = 0;
			
			//到着港のIndexをリセット
			portIndex = 0; //force value
			
			
			// chk: 船が到着したか否か
			isMoveComplete = false;
			
			// chk: 港に着いたか否か
			isArrivedPort = false;
			
			//「海賊に動かされた船」か否かのフラグをリセット
			isPirateRobbery = false;
			
			//貨物を搭載しているなら
			if (goods != null) {
				// The goods are hidden but not detached. The ship still references them, so
				// isPartnersFull keeps reading their buttons.
				goods.gameObject.SetActive(false);
			}
			
			//全航路を切る
			if (channels != null) {
				// Runs from 0 to 13 inclusive, so the port approach channels 14 to 16 are not
				// switched off here.
				for(int i = 0; i <= CHANNEL_LENGTH; i++) {
					
					// light off
					this.SetChannelLight(i, false);
				}
			}
			
			
		}

		// 次の移動（現在地 + num)
		public bool nextMove(int num){
			
			// 今までいたchannelを消す
			this.SetChannelLight(this.currentChannel, false);

			// 初期化：ゴールについたか否か
			isMoveComplete = false;
			
			// 移動後の位置
			int afterMoveChannel = currentChannel + num;
			
			// case 1. 港に入った場合
			if (afterMoveChannel > CHANNEL_LENGTH) {
				
				// 港へ向かう
				moveToPort();
				
			}
			
			// case 2. その他（港じゃない）
			else {
				
				// 指定位置へ移動する
				moveToChannel(afterMoveChannel);
				
			}
			
			// case 2 set value
			currentChannel = afterMoveChannel;
			
			// moveToPort ran before currentChannel was updated, so it measured from the old
			// channel. Example: at channel 10, nextMove(5) gives 15, which is greater than 13, so
			// the ship docks, currentChannel becomes 15 and true is returned. Nothing in this
			// method clears isArrivedPort.
			return this.isArrivedPort;
			
		}

		// 港に着いた
		private void onArrivedPort (){
			
			// call event
			this.onArrivedPortEvent.Invoke (this);
			
			// SE
			PlaySoundOneShot(MNL_MainGame.Instance().resourceRoot.clip_Ship_Arrive);
			
		}

		// 海溝に着いた
		private void onArrivedWreck (){
			
			// call event
			this.onArrivedWreckEvent.Invoke (this);
		}

		// index番目の航路に移動する
		public void moveToChannel (int index){
			
			// The ship keeps its own offset from the channel markers. It moves by the vector from
			// the current marker to the target marker, and z stays unchanged. Example: ship at
			// (1,2), current marker (0,0) and target marker (3,1) give a destination of (4,3).
			Vector3 pos1 = transform.position;
			Vector3 pos2 = channels[currentChannel].transform.position;
			Vector3 pos3 = channels[index].transform.position;
			
			// 現在位置
			currentChannel = index;
			
			// Player2以下の場合は、この位置までの移動
			if(!MNL_MainGame.gameScenceFine){
				// When gameScenceFine is false, only currentChannel changes. The ship is not
				// moved, its channel is not lit, and no sound plays.
				return;
			}
			
			// 3秒で移動
			transform.DOMove(new Vector3(pos1.x+pos3.x -pos2.x, pos1.y+pos3.y -pos2.y, pos1.z), 3f).OnComplete(OnMoveToChannelComplete);
			
			// SE
			PlaySoundOneShot(MNL_MainGame.Instance().resourceRoot.clip_Ship_Moving);
		}
		
		// 船が移動完了
		public void OnMoveToChannelComplete(){
			
			// 該当箇所を表示
			this.SetChannelLight(currentChannel, true);
			
			// SE-STOP
			StopSound();
			
		}

		// 港海域のどこかに着ける
		public void moveToPort() {
			
			// Example: portA is taken and portB is free, so index 1 is chosen. If every port is
			// taken or missing, the index stays 0.
			int portIndex = 0;
			
			// すべての港海域をチェック
			for (int i = 0; i < PORT_LENGTH; i++) {
				
				// 港がある
				if (ports[i] != null) {
					
					// 今まだ港に船がない場合
					if(!ports[i].isShipArrived()){
						
						// 港にIndexを設定する
						portIndex = i;
						
						// 終了
						break;
					}
				}
			}
			
			// 港に着ける
			moveToPort(portIndex);
		}
		
		// 指定の港に着ける
		public void moveToPort (int portIndex) {

			this.SetChannelLight(currentChannel, false);
			
			//船が港に着いたので到着フラグを立ててあげる
			ports[portIndex].setShipArrived(this, true);
			
			//船は港に入ったことを伝える
			isArrivedPort = true;
			
			// どの港の船か
			this.portIndex = portIndex;
			
			// 船の現在地を取得
			Vector3 pos1 = transform.position;
			
			// 最後の航路の座標を取得
			Vector3 pos2 = channels[currentChannel].transform.position;
			
			// 港フラグ
			Vector3 channelPos = channels[14].transform.position;
			
			// Ports 0 to 2 use approach channels 14 to 16; any other index keeps channel 14.
			switch (portIndex) {
				// case 1
				case 0:
					channelPos = channels[14].transform.position;
					break;
					
				// case 2
				case 1:
					channelPos = channels[15].transform.position;
					break;
					
				// case 3
				case 2:
					channelPos = channels[16].transform.position;
					break;
			}
			
			// 港の座標を取得
			Vector3 pos3 = ports[portIndex].transform.position;
			
			// Half the sprite's height is added to the approach target's x and y, scaled by the
			// sine and cosine of transform.rotation.z read as degrees.
			Sprite sp = gameObject.GetComponent<SpriteRenderer>().sprite;
			
			
			
			// Player2以下の場合は、この位置までの移動
			if(!MNL_MainGame.gameScenceFine){
				// The port's arrival mark and the ship's state are already set above, so the port
				// counts as taken even without animation. onArrivedPortEvent never fires on this
				// path.
				return;
			}
			
			
			// 1-1 港の入口まで走る
			Tweener tw1 = transform.DOMove(
				new Vector3(
					pos1.x+channelPos.x - pos2.x + sp.bounds.size.y/2 * ((float)System.Math.Sin(transform.rotation.z*System.Math.PI/180)),
					pos1.y+channelPos.y - pos2.y + sp.bounds.size.y/2 * ((float)System.Math.Cos(transform.rotation.z*System.Math.PI/180)),
					pos1.z
				),
				1f
			);
			
			
			// 1-2 船の回転
			Tweener tw2 = transform.DOLocalRotate(new Vector3(0, 0, 77f), 1f);
			
			
			
			// 1-3 港に停まる
			Tweener tw3 = transform.DOMove(pos3, 1f);
			
			
			// 2 港到着後。This Callback will not be called if the Tween is Killed during the wait time。
			tw3.OnComplete(onArrivedPort);
			
			// 船の移動シーケンス
			seq = DOTween.Sequence();
			// The steps run in order: the ship reaches the entrance, turns to 77 degrees, then
			// docks. Each step lasts one second, so docking takes three seconds in total.
			seq.Append(tw1);
			seq.Append(tw2);
			seq.Append(tw3);
			
			
			// SE
			PlaySoundOneShot(MNL_MainGame.Instance().resourceRoot.clip_Ship_Moving);
		}

		// 海溝海域のどこかに着ける
		public void moveToWreck() {
			
			// The search covers only the wreck slots 3 to 5 of ports, and the first one without a
			// ship is chosen.
			int portIndex = 0;
			
			//空いている海溝を探す
			for (int i = 3; i < 6; i++) {
				if (ports[i] != null) {
					
					// 今まだ海溝に船がない場合
					if(!ports[i].isShipArrived()){
						
						// Indexを設定する
						portIndex = i;
						
						// 終了
						break;
					}
					
				}
			}
			
			// 海溝に着ける
			moveToWreck(portIndex);
		}
		
		// 指定の海溝に着ける
		public void moveToWreck (int portIndex) {
			
			// This also sets isArrivedPort, so a ship in a wreck reads as arrived to
			// isShipArrivedPort and nextMove.
			this.SetChannelLight(currentChannel, false);
			
			//船が港に着いたので到着フラグを立ててあげる
			ports[portIndex].setShipArrived(this, true);
			
			//船は港に入ったことを伝える
			isArrivedPort = true;
			
			// どの港の船か
			this.portIndex = portIndex;
			
			Vector3 pos4 = ports[portIndex].transform.position;
			
			// Player2以下の場合は、この位置までの移動
			if(!MNL_MainGame.gameScenceFine){
				// Below this check, the move and the turn to -22 degrees start together and both
				// last two seconds. onArrivedWreckEvent fires when the move ends, and never on
				// this early return.
				return;
			}
			
			// 海溝へ船を移動
			Tweener tw3 = transform.DOMove(pos4, 2f);
			
			// 船を回転
			transform.DOLocalRotate(new Vector3(0, 0, -22f), 2f);
			
			// 此次 Tween 完成会触发取值函数的执行
			tw3.OnComplete(onArrivedWreck);
			
			PlaySoundOneShot(MNL_MainGame.Instance().resourceRoot.clip_Ship_Moving);
		}

		// 積荷を載せる
		public void CarryGoods(Goods goods){
			
			// ele
			this.goods = goods;
			
			// 船の子インスタンスとして設定
			this.goods.transform.SetParent(transform);
			
			// adjust
			this.goods.transform.localPosition = Vector3.zero;
			
			// 設定
			this.goods.gameObject.SetActive(true);
		}

		// 船が移動完了したか
		public bool isShipMoveComplete(){
			
			return isMoveComplete;
		}

		// Get 到着かどうか
		public bool isShipArrivedPort(){
			
			return isArrivedPort;
		}

		// 船が襲われたか否か
		public bool isShipPirateRobbery(){
			return isPirateRobbery;
		}
		
		// 船が襲われたか否か
		public void SetShipPirateRobbery(bool isPirateRobbery){
			
			this.isPirateRobbery = isPirateRobbery;
		}
		
		// Get stock
		public Goods GetGoods() {
			return goods;
		}

		// 現在地
		public int GetCurrentChannel(){
			return currentChannel;
		}

		// マウスクリック
		void OnMouseUpAsButton(){
			
			// SE再生
			AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);
			
			// 置けるか
			if (!isPartnersFull()) {
				
				// 放置パネルを表示
				panelPutPartnerToship.Show(this);
				
			}else{
				
				// メッセージ表示
				CommonFunc.ShowMessage("这艘船满员啦。", 0.0f);
			}
			
		}

		// 放置パネルを表示
		public void SetPlayer(){
			
			// 执行放置
			panelPutPartnerToship.Show(this);
		}

		// 船は他者を乗せる可能性あるかどうか
		public void SetStayOnShipEnable(bool enable){
			
			// The GetComponent result is used directly, so the ship must have a BoxCollider2D.
			// Enabling it is what lets OnMouseUpAsButton receive clicks.
			if (enable) {
				
				// 船が使われていない場合
				gameObject.GetComponent<BoxCollider2D>().enabled = true;
				
			}else {
				
				// 船が使われている場合
				gameObject.GetComponent<BoxCollider2D>().enabled = false;
			}
			
		}

		// 到着港のIndex
		public int GetCurrentArrivedPortIndex(){
			
			// Stays 0 until moveToPort, moveToWreck or RestoreScence sets it. Wreck indices are 3
			// to 5.
			return portIndex;
		}

		// 満員かどうか
		public bool isPartnersFull() {
			
			// 商品がある場合
			Goods goods = this.GetGoods ();
			// With no goods loaded, the ship counts as full, so a click shows the full message
			// instead of the panel.
			if (goods != null) {
				
				RedCostButton[] redCostButtons = goods.GetRedCostButtons();
				if (redCostButtons != null) {
					for (int j = 0; j < redCostButtons.Length; j++) {
						if (redCostButtons [j] != null) {
							// Null button slots are skipped. Example: buttons [taken, null, free]
							// return false at the third slot, while [taken, null] return true.
							if (!redCostButtons [j].HasPartnerStayOn ()) {
								
								// 来ていない場合は終了
								return false;
							}
						}
					}
				}
			}
			
			return true;
		}
		
		// 船の航路に光をつける
		public void SetChannelLight(int index, bool light){
			
			// チェック
			if(0 <= index && index < channels.Length){
				
				SpriteRenderer sprender = null;
				
				GameObject chan = channels[index];
				
				// Out-of-range indexes and missing channel objects are ignored. Example: a ship at
				// 10 that moves 8 ends at 18, and lighting channel 18 does nothing.
				if(chan != null){
					
					sprender = channels[index].GetComponent<SpriteRenderer>();
					
					
					// Light ON / OFF
					sprender.enabled = light;
					
				}
			}
		}

		// 船情報
		public void RestoreScence(GameInfo.GameInfo_Ship gameInfoShip){
			
			// A null record leaves the ship as it is. A step from 0 to 13 shifts the ship by the
			// offset between its last recorded channel and the new one, with no tween. A larger
			// step docks it immediately.
			if(gameInfoShip == null){
				return;
			}
			
			// 船の現在地（0~13、14, 15, 16）
			int currentChannel = gameInfoShip.step;
			
			int portIndex = 0;
			// Flags 4, 5 and 6 give ports 0, 1 and 2, the same numbers as RedCostButton's
			// ID_SEA_PORT_A to ID_SEA_PORT_C. If isarrive is false, port 0 is used.
			if(gameInfoShip.isarrive){
				// 海（0 < index < 2）
				portIndex = gameInfoShip.position.flag - 4;
			}
			
			// 航路上（０〜１３）
			if(currentChannel <= CHANNEL_LENGTH){
				
				// 取得
				if(this.channels == null || this.channels.Length == 0){
					return;
				}
				
				// 初期位置
				Vector3 pos1 = transform.position;
				
				// 今まで到着した航路
				Vector3 pos2 = channels[this.currentChannel].transform.position;
				
				// 今から到着する航路
				Vector3 pos3 = channels[currentChannel].transform.position;
				
				// move ship
				transform.position = new Vector3(pos1.x+pos3.x -pos2.x, pos1.y+pos3.y -pos2.y, pos1.z);
				
				// lieght
				this.SetChannelLight(currentChannel, true);
				
			}else{
				
				// 取得
				if(this.ports == null || this.ports.Length == 0){
					return;
				}
				
				// 到着港
				this.portIndex = portIndex;
				
				//船が港に着いたので到着フラグを立ててあげる
				ports[portIndex].setShipArrived(this, true);
				
				//船は港に入ったことを伝える
				isArrivedPort = true;
				
				// Sets the same port state as moveToPort but skips the tweens and
				// onArrivedPortEvent. The ship faces 77 degrees, the angle at which the animated
				// docking ends.
				Vector3 pos4 = ports[portIndex].transform.position;
				
				// 座標更新
				transform.position = pos4;
				
				// 向きを設定
				transform.localRotation = Quaternion.Euler( new Vector3(0f,  0f,  77f));
				
			}
			
			// 現在地
			this.currentChannel = currentChannel;
			
		}

		#region play audio
		
		/// <summary>
		/// Play a clip only once.
		/// </summary>
		/// <param name="clip">Clip.</param>
		private void PlaySoundOneShot(AudioClip clip) {
			
			// アプリがONでないとき、音はならない
			if(!CommonFunc.EnablePlayAudio()){
				return;
			}
			
			// ない場合
			if(audioSource == null){
				// The AudioSource is looked up on first use and then cached for later calls.
				audioSource = GetComponent<AudioSource>();
			}
			
			// 再生中なら
			if (audioSource.isPlaying) {
				// Stopping first keeps this source to one clip at a time, so a new sound cuts off
				// the previous one.
				audioSource.Stop();
			}
			
			// 取得
			audioSource.clip = clip;
			
			// 再生
			audioSource.PlayOneShot(audioSource.clip);
		}
		
		/// <summary>
		/// Like PlaySoundOneShot, but starts the clip at the given time on the audio DSP clock
		/// through PlayScheduled.
		/// </summary>
		private void PlaySound(AudioClip clip, double time) {
			
			// アプリがONでないとき、音はならない
			if(!CommonFunc.EnablePlayAudio()){
				return;
			}
			
			// ない場合
			if(audioSource == null){
				audioSource = GetComponent<AudioSource>();
			}
			
			// 再生中なら
			if (audioSource.isPlaying) {
				audioSource.Stop();
			}
			
			// 取得
			audioSource.clip = clip;
			
			// LaunchScheduledEvent
			audioSource.PlayScheduled(time);
		}
		
		/// <summary>
		/// Stops the sound.
		/// </summary>
		private void StopSound() {
			// ある場合
			if(audioSource != null){
				// 停止
				audioSource.Stop();
			}
		}
		
		#endregion
		

	}
}
