/*
 * Counts down whole seconds on a System.Threading.Timer that ticks every 1000 ms, then stops and
 * invokes the stored callback. Start first cancels any running countdown.
 */
using System.Threading;

internal class Cita_ActionTimer
{
	public delegate void TimeOutCallback();

	private int timeout;

	private Timer timer;

	private TimeOutCallback _timeOutCallback;

	public Cita_ActionTimer(TimeOutCallback func)
	{
		_timeOutCallback = func;
	}

	public void Start(int timeout)
	{
		Stop();
		this.timeout = timeout;
		timer = new Timer(OnTimeoutRepeatCallback, null, 1000, 1000);
	}

	private void OnTimeoutRepeatCallback(object o)
	{
		// Start(3) fires the callback on the third tick, about three seconds in.
		timeout--;
		if (timeout <= 0)
		{
			Stop();
			_timeOutCallback?.Invoke();
		}
	}

	public void Stop()
	{
		timeout = 0;
		if (timer != null)
		{
			timer.Dispose();
			timer = null;
		}
	}

	public int GetCurrentTimeout()
	{
		return timeout;
	}
}
