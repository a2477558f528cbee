/*
 * Keeps one queue of reusable Unity objects for each name. Get takes an object from the queue, or
 * calls Create when the queue is empty, and then always runs Init. MyDestory runs Retrieve and
 * then puts the object back. The three callbacks decide how objects are built, made ready and put
 * aside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <typeparam name="T">池中要缓存的对象的副本，以后直接复制新对象</typeparam>
public class CzfPool<T> where T : Object
{
    Func<string, T> Create;

    Action<string, T> Retrieve;
    Action<string, T> Init;

    protected Dictionary<string, Queue<T>> _cache;

    public CzfPool(Func<string, T> Create, Action<string, T> Init, Action<string, T> Retrieve)
    {
        this.Create = Create;
        this.Retrieve = Retrieve;
        this.Init = Init;
        _cache = new Dictionary<string, Queue<T>>();
    }

    /// <summary>
    /// 返回一个拥有指定名字的缓存对象开始时这是预加载的预设对象的拷贝，如果找不到这个对象，则一个将被创建
    /// </summary>
    /// <returns>The instance.</returns>
    /// <param name="name">Name.</param>
    public T Get(string name)
    {
        T item = null;
        var pool = GetQueue(name);
        lock (pool)
        {
            // The loop ends only on a non-null item, so null entries in the queue are skipped.
            // Create must return a non-null object, because an empty queue keeps calling it until
            // one comes back.
            while (item == null)
            {
                if (pool.Count > 0)
                {
                    item = pool.Dequeue();
                }
                else
                {
                    item = Create(name);
                }
            }
        }
        // Init runs outside the lock on every item handed out, whether it is new or reused.
        Init(name, item);
        return item;
    }

    /// <summary>
    /// 将一个对象放回对象池
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="name">Name.</param>
    public void MyDestory(T item, string name)
    {
        Retrieve(name, item);
        var pool = GetQueue(name);
        lock (pool)
        {
            // The Contains check means returning the same object twice doesn't queue it twice.
            // Retrieve has already run again by then, and the check scans that name's queue
            // linearly.
            if (!pool.Contains(item))
            {
                pool.Enqueue(item);
            }
        }
    }

    private Queue<T> GetQueue(string name)
    {
        Queue<T> res;
        if (!_cache.TryGetValue(name, out res))
        {
            res = new Queue<T>();
            _cache[name] = res;
        }
        return res;
    }

    public void Clear()
    {
        // Drops every queue without destroying the objects that were queued.
        _cache.Clear();
    }
}
