/*
 * Adapts the PrideNor library to CzfNetClient. Connect builds a listener with a thread starter and
 * Thread.Sleep, connects reliable and ordered, and forwards the library's close and receive events
 * into the queue. It queues open as soon as a client object is returned. Send passes the PSH flag,
 * and a failed Send queues a close and drops the client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Security.Cryptography;
using UnityEngine;
using PrideNor;
using System.Threading;
using System.Net.Sockets;

public class PrideNorClient : CzfNetClient {

    public bool debug = false;

    public PrideNor.PrideNorClient client;

    public override int Connect(string host,int port)
    {
        base.Connect(host, port);
        PrideNorListener listener = new PrideNorListener(NewThread, Thread.Sleep, 548);
        listener.OnException += obj => {
            Debug.LogError(obj.ToString());
            // The other side's port refuses: its end is gone.
            if (obj is SocketException && client != null) queue.Enqueue(new NetMessage { type = NetMessageType.close });
        };
        client = listener.Connect(host, port, NetDeliveryMethod.ReliableOrdered);
        if (client == null)
        {
            // Returns -1 without queuing any message.
            return -1;
        }
        client.OnDebug += Debug.Log;

        client.OnClose += obj => {
            queue.Enqueue(new NetMessage { type = NetMessageType.close });
        };

        // Runs on a library thread, so it only enqueues.
        client.OnRecive += (p1, p2) =>
        {
            queue.Enqueue(new NetMessage { type = NetMessageType.recive, bytes = p2 });
        };

        queue.Enqueue(new NetMessage { type = NetMessageType.open });
        // The loop checks debug each pass: if debug is false at Connect it ends at once, and
        // setting debug later does not restart it.
        StartCoroutine(DebugInfoTask());
        return 0;
    }

    void NewThread(ThreadStart action)
    {
        Thread thread = new Thread(action);
        thread.Start();
    }

    [ContextMenu("DebugInfo")]
    public void DebugInfo()
    {
        if (client != null) { 
            client.DebugInfo();
        }
    }

    IEnumerator DebugInfoTask()
    {
        while (debug)
        {
            DebugInfo();
            // Real time, so it is unaffected by Time.timeScale.
            yield return new WaitForSecondsRealtime(1);
        }
    }

    public override void Close()
    {
        base.Close();
        if (client != null)
        {
            client.Close();
            // Clearing client turns later Send and DebugInfo calls into no-ops.
            client = null;
        }
    }

    public override void Send(byte[] bytes) {
        if (client != null) {
            try {
                client.Send(bytes, PrideNorTool.PSH);
            } catch (Exception e) {
                queue.Enqueue(new NetMessage() { type = NetMessageType.close });
                client = null;
                throw e;
            }
        }
    }
}
