/*
 * Persists across scene loads and forwards each OnSendMessageCallback string to the static
 * gangSDKOnReceivedTextMessage delegate when a handler is set.
 */
using UnityEngine;

public class Receiver : MonoBehaviour
{
	public delegate void GangSDKOnReceivedTextMessage(string message);
	public static GangSDKOnReceivedTextMessage gangSDKOnReceivedTextMessage;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void OnSendMessageCallback(string result)
	{
		Debug.Log("OnSendMessageCallback");
		if (gangSDKOnReceivedTextMessage != null) {
			gangSDKOnReceivedTextMessage(result);
		}
	}

}
