/*
 * Reading and shaping the Hashtables that the server, the configs and the fight frames deliver.
 * GetVal gives the default on a null table or a missing key and converts what it finds to the
 * asked type, since config values arrive as strings, numbers in other widths than read, and lists
 * as object[]. ToJson writes tables, dictionaries and lists as JSON text for logs; JsonToHashtable
 * and ToLitJson carry the HTTP bodies through LitJson.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

public static class HashtableTool
{
    public static T GetVal<T>(this Hashtable ht, object key, T def = default(T))
    {
        if (ht == null || key == null)
        {
            return def;
        }
        object val = ht[key];
        if (val == null)
        {
            return def;
        }
        if (val is T)
        {
            return (T)val;
        }
        object res = ChangeType(val, typeof(T));
        return res == null ? def : (T)res;
    }

    /// <summary>
    /// GetVal(ht, key, null) can't infer T, so a string default picks this one
    /// </summary>
    public static string GetVal(this Hashtable ht, object key, string def)
    {
        return GetVal<string>(ht, key, def);
    }

    /// <summary>
    /// An empty list when the key is missing
    /// </summary>
    public static List<T> GetValList<T>(this Hashtable ht, object key)
    {
        return GetVal(ht, key, new List<T>());
    }

    public static List<T> GetValList<T>(this Hashtable ht, object key, List<T> def)
    {
        return GetVal(ht, key, def);
    }

    /// <summary>
    /// object[], ArrayList or any list to List&lt;T&gt;, each element converted; null gives null
    /// </summary>
    public static List<T> ToList<T>(object list)
    {
        return (List<T>)ChangeType(list, typeof(List<T>));
    }

    public static T[] ToArray<T>(IEnumerable list)
    {
        var res = ToList<T>(list);
        return res == null ? null : res.ToArray();
    }

    /// <summary>
    /// Shallow copy
    /// </summary>
    public static Hashtable HtClone(this Hashtable ht)
    {
        return ht == null ? null : (Hashtable)ht.Clone();
    }

    public static List<T> Clone<T>(List<T> list)
    {
        return list == null ? null : new List<T>(list);
    }

    /// <summary>
    /// Rows keyed by their own field, e.g. a config table by "id"
    /// </summary>
    public static Dictionary<K, V> ToDict2<K, V>(this Hashtable ht, string field)
    {
        var dict = new Dictionary<K, V>(ht.Count);
        foreach (object row in ht.Values)
        {
            dict[GetVal<K>((Hashtable)row, field)] = (V)row;
        }
        return dict;
    }

    /// <summary>
    /// Copies every entry of from into into, replacing what is there
    /// </summary>
    public static void Merge(Hashtable into, Hashtable from)
    {
        if (from == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in from)
        {
            into[entry.Key] = entry.Value;
        }
    }

    /// <summary>
    /// JSON text of a table, dictionary, list or array; other objects are written as their ToString
    /// </summary>
    public static string ToJson(this object obj, int format = 0)
    {
        var writer = new JsonWriter();
        writer.PrettyPrint = format != 0;
        WriteJson(writer, obj);
        return writer.ToString();
    }

    /// <summary>
    /// JSON objects become Hashtables, arrays object[]
    /// </summary>
    public static Hashtable JsonToHashtable(this string json)
    {
        return FromJsonData(JsonMapper.ToObject(json)) as Hashtable;
    }

    public static string ToLitJson(this Hashtable ht)
    {
        return JsonMapper.ToJson(ht);
    }

    static object ChangeType(object val, Type type)
    {
        if (val == null || type.IsInstanceOfType(val))
        {
            return val;
        }
        if ((type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && val is IEnumerable && !(val is string))
        {
            Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
            foreach (object item in (IEnumerable)val)
            {
                object res = ChangeType(item, itemType);
                list.Add(res == null && itemType.IsValueType ? Activator.CreateInstance(itemType) : res);
            }
            if (!type.IsArray)
            {
                return list;
            }
            Array array = Array.CreateInstance(itemType, list.Count);
            list.CopyTo(array, 0);
            return array;
        }
        if (type == typeof(Hashtable) && val is IDictionary)
        {
            return new Hashtable((IDictionary)val);
        }
        string str = val as string;
        try
        {
            if (type == typeof(bool) && str != null)
            {
                bool b;
                if (bool.TryParse(str, out b))
                {
                    return b;
                }
                return Convert.ToDouble(str, CultureInfo.InvariantCulture) != 0;
            }
            return Convert.ChangeType(val, type, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            // "1.5" read as an int goes through its number
            double d;
            if (str != null && type != typeof(bool) && double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                try
                {
                    return Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                }
            }
            return null;
        }
    }

    static void WriteJson(JsonWriter writer, object obj)
    {
        if (obj == null)
        {
            writer.Write((string)null);
        }
        else if (obj is string)
        {
            writer.Write((string)obj);
        }
        else if (obj is bool)
        {
            writer.Write((bool)obj);
        }
        else if (obj is float)
        {
            writer.Write((float)obj);
        }
        else if (obj is double)
        {
            writer.Write((double)obj);
        }
        else if (obj is ulong)
        {
            writer.Write((ulong)obj);
        }
        else if (obj is IConvertible && obj.GetType().IsPrimitive && !(obj is char))
        {
            writer.Write(Convert.ToInt64(obj));
        }
        else if (obj is IDictionary)
        {
            writer.WriteObjectStart();
            foreach (DictionaryEntry entry in (IDictionary)obj)
            {
                writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                WriteJson(writer, entry.Value);
            }
            writer.WriteObjectEnd();
        }
        else if (obj is IEnumerable)
        {
            writer.WriteArrayStart();
            foreach (object item in (IEnumerable)obj)
            {
                WriteJson(writer, item);
            }
            writer.WriteArrayEnd();
        }
        else
        {
            writer.Write(obj.ToString());
        }
    }

    static object FromJsonData(JsonData data)
    {
        if (data == null)
        {
            return null;
        }
        if (data.IsObject)
        {
            var ht = new Hashtable();
            foreach (string key in data.Keys)
            {
                ht[key] = FromJsonData(data[key]);
            }
            return ht;
        }
        if (data.IsArray)
        {
            var array = new object[data.Count];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = FromJsonData(data[i]);
            }
            return array;
        }
        if (data.IsString)
        {
            return (string)data;
        }
        if (data.IsInt)
        {
            return (int)data;
        }
        if (data.IsLong)
        {
            return (long)data;
        }
        if (data.IsDouble)
        {
            return (double)data;
        }
        return (bool)data;
    }
}
