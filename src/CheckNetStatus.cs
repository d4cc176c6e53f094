/*
 * Polls network reachability by pinging a fixed address and runs a caller-supplied callback once a
 * ping succeeds. Check resets the shared state and restarts the polling coroutine, which starts a
 * new ping attempt every 2.5 seconds until an attempt has set the state to PingOK.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

public class CheckNetStatus : MonoBehaviour
{
    public delegate void NetConnectedCallback();

    public void Check(NetConnectedCallback func)
    {
        m_PingResServerState = PingState.PingNone;
        _netConnectedCallback = func;
        // Stopping the earlier loop keeps a repeated Check call from running two polling loops
        // that both start pings.
        if (m_LoopCoroutine != null)
        {
            StopCoroutine(m_LoopCoroutine);
        }
        m_LoopCoroutine = StartCoroutine(LoopCheckPing());
    }

    private IEnumerator LoopCheckPing()
    {
        while (m_PingResServerState != PingState.PingOK)
        {
            StartCoroutine(CheckPingConnect());
            yield return new WaitForSeconds(2.5f);
        }
    }

    private IEnumerator CheckPingConnect()
    {
        m_PingResServerState = PingState.PingIng;
        string url = "220.181.57.216";
        Ping ping = new Ping(url);
        yield return new WaitForSeconds(2);
        if (ping != null)
        {
            // A finished ping with a positive time counts as success; a ping still unfinished
            // after the two-second wait counts as a failure, and the loop tries again.
            if (ping.isDone && ping.time > 0)
            {
                m_PingResServerState = PingState.PingOK;
                if(_netConnectedCallback != null)
                {
                    _netConnectedCallback();
                }
            }
            else
            {
                m_PingResServerState = PingState.CanNotConnectServer;
            }
        }
    }

    private PingState m_PingResServerState = PingState.PingNone;
    private NetConnectedCallback _netConnectedCallback;
    private Coroutine m_LoopCoroutine;

    private enum PingState
    {
        PingIng,
        CanNotConnectServer,
        PingOK,
        PingNone,
    }
}
