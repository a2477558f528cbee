/*
 * Base MonoBehaviour for network clients. Subclasses push NetMessage items into a concurrent queue
 * from their I/O threads, and Update on Unity's main thread drains that queue and raises OnOpen,
 * OnPreRecive, OnRecive or OnClose, so handlers never run on a network thread. Connect only
 * records host and port, and Send and Close do nothing here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Net.Sockets;

public class CzfNetClient : MonoBehaviour
{
    public string host;
    public int port;

    /// <summary>
    /// Raised just before OnRecive with the same byte array.
    /// </summary>
    public event CzfEvent<CzfNetClient, byte[]> OnPreRecive;

    public event CzfEvent<CzfNetClient, byte[]> OnRecive;

    public event CzfEvent<CzfNetClient> OnClose;

    public event CzfEvent<CzfNetClient> OnOpen;

    /// <summary>
    /// 线程使用的队列
    /// </summary>
    protected ConcurrentQueue<NetMessage> queue = new ConcurrentQueue<NetMessage>();

    /// <summary>
    /// 队列数量
    /// </summary>
    public int queueCount = 0;

    void Start()
    {
        // DontDestroyOnLoad applies only to root GameObjects, so a client under a parent is
        // destroyed with its scene.
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    protected virtual void Update()
    {
        // A snapshot taken before draining, for inspection in the editor.
        queueCount = queue.Count;
        NetMessage msg;
        while(queue.TryDequeue(out msg))
        {
            if (msg == null)
                continue;

            switch (msg.type)
            {
                case NetMessageType.recive:
                    if (OnPreRecive != null)
                    {
                        OnPreRecive(this, msg.bytes);
                    }
                    if (OnRecive != null)
                    {
                        OnRecive(this, msg.bytes);
                    }
                    break;
                case NetMessageType.open:
                    if (OnOpen != null)
                    {
                        OnOpen(this);
                    }
                    break;
                case NetMessageType.close:
                    if(OnClose != null)
                    {
                        OnClose(this);
                    }
                    break;
            }
        }
    }

    public virtual void Send(byte[] bytes)
    {

    }
    
    /// <summary>
    /// Subclasses call this first to record the endpoint; it always returns 0.
    /// </summary>
    public virtual int Connect(string host, int port)
    {
        this.host = host;
        this.port = port;
        return 0;
    }

    public virtual void Close()
    {
        
    }
    
}
