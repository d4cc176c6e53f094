/*
 * Counts down whole seconds on a thread-pool timer and invokes a callback when the count reaches
 * zero. Start replaces any running countdown. Each one-second tick decrements the count under the
 * shared lock. The callback runs outside that lock, after the timer has been stopped.
 */
using System;
using System.Threading;
using UnityEngine;

class ActionTimer {
    private int timeout;
    private System.Threading.Timer timer;
    private bool isRunnig;
    private readonly object syncRoot = new object();
    private object tickToken;

	private TimeOutCallback _timeOutCallback;
    public delegate void TimeOutCallback();

	public ActionTimer(TimeOutCallback func){
		_timeOutCallback = func;
	}

	// 开始倒计时
    public void Start(int timeout){
        lock (syncRoot) {
        Stop();

        this.timeout = timeout;
        Spice_Game.Instance().DebugLog("倒计时开始 timeout:" + timeout.ToString());
        isRunnig = true;
        // A fresh token per Start lets a tick queued by an earlier, already disposed timer be
        // recognised and ignored in the tick handler.
        tickToken = new System.Object();
        timer = new System.Threading.Timer(OnTimeoutRepeatCallback, tickToken, 1000, 1000);
        }
    }

    private void OnTimeoutRepeatCallback(System.Object o){
        bool fire = false;
        lock (syncRoot) {
        if (isRunnig && o == tickToken){
            timeout = timeout - 1;
            Spice_Game.Instance().DebugLog("倒计时更新 timeout：" + timeout.ToString());
            if (timeout <= 0) {
                Stop();
                fire = true;
            }
        }
        }
        // The callback is invoked after the lock is released, so it can call Start or Stop again;
        // it runs on a thread-pool thread, not on Unity's main thread.
        if (fire && _timeOutCallback != null) {
            _timeOutCallback();
            Spice_Game.Instance().DebugLog("倒计时停止 回调触发");
        }
    }

	// 停止倒计时
    public void Stop(){
        lock (syncRoot) {
        isRunnig = false;
        timeout = 0;
        tickToken = null;

        if (timer != null){
            timer.Dispose();
            timer = null;
        }
        Spice_Game.Instance().DebugLog("倒计时停止");
        }
    }

	// 获取当前倒计时
    public int GetCurrentTimeout(){
        // Read without the lock; it returns 0 after Stop or once the countdown has fired.
        return timeout;
    }
};
