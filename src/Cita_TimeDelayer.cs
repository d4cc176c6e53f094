/*
 * Runs a callback once after a delay given in seconds, on a thread-pool thread via
 * System.Threading.Timer rather than Unity's main thread.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

class Cita_TimeDelayer
{
	public delegate void MyCallback(System.Object state);

	private System.Threading.Timer timer;
	private MyCallback callback;

	public void DelayInvoke(MyCallback callback, float time)
	{
		this.callback = callback;
		if (this.timer != null)
		{
			this.timer.Dispose();
		}

		// A new call cancels any pending one; a time of 1.5 becomes a 1500 ms due time.
		this.timer = new System.Threading.Timer(this.OnTimerCallback, null, (long)(time * 1000f), 100000L);
	}

	public void OnTimerCallback(System.Object o)
	{
		if (this.timer != null)
		{
			this.timer.Dispose();
			this.timer = null;
		}

		this.callback(o);
	}
}
