/*
 * Pairs a list that keeps insertion order with a dictionary for lookup. The indexer returns
 * default(V) for a missing key. Adding an existing key appends a duplicate to the list while the
 * dictionary value is overwritten.
 */
using System.Collections.Generic;
using LitJson;

public class DList<K,V> 
{
    public List<K> list;
    public Dictionary<K, V> dict;

    public DList(int count = 0)
    {
        if (count>0)
        {
            list = new List<K>(count);
            dict = new Dictionary<K, V>(count);
        }
        else
        {
            list = new List<K>();
            dict = new Dictionary<K, V>();
        }
    }

    public V this[K key]
    {
        get
        {
            V v;
            if (dict.TryGetValue(key,out v))
            {
                return v;
            }
            return default(V);
        }
    }

    public void Add(K key,V val)
    {
        list.Add(key);
        dict[key] = val;
    }

    public void RemoveAt(K key,int index)
    {
        // The caller must pass the index that belongs to key; nothing checks that they match.
        list.RemoveAt(index);
        dict.Remove(key);
    }

    public void Remove(K key)
    {
        // Removes only the first occurrence from the list.
        list.Remove(key);
        dict.Remove(key);
    }

    public void Clear()
    {
        list.Clear();
        dict.Clear();
    }
}
