/*
 * Static helpers for conversion and UI coordinates. They parse delimited strings and array items
 * into typed values, step an enumerator with conversion and a default, and build colours from hex
 * strings or 0–255 channels. Others map screen or world points into a RectTransform's parent space
 * and compare dotted version strings. ChangeType is the shared conversion used by GetArrayElement
 * and GetNextElement, and it returns the supplied default instead of throwing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public static class ZMethodTool
{
    /// <summary>
    /// Each piece goes through Convert.ChangeType, so a piece that cannot convert throws. For
    /// example, "1,2,3".Split&lt;int&gt;() gives {1,2,3}.
    /// </summary>
    public static T[] Split<T>(this string str,char ch=',')
    {
        string[] strs = str.Split(new char[] { ch });
        T[] ts = new T[strs.Length];
        for (int i = 0; i < strs.Length; i++)
        {
            ts[i] = (T)Convert.ChangeType(strs[i], typeof(T));
        }
        return ts;
    }

    public static T GetArrayElement<T>(this Array array,int index,T t=default(T))
    {
        if (array==null)
        {
            return t;
        }
        // An index at or beyond the end returns the default.
        if (array.Length<=index)
        {
            return t;
        }
        object file = array.GetValue(index);
        return file == null ? t : ChangeType(file, t);
    }
    public static T ChangeType<T>(this object obj,T t = default(T))
    {
        if (obj != null)
        {
            // A value already of type T is returned as is. Otherwise Convert.ChangeType is tried,
            // and any failure leaves the default.
            if (obj is T)
                return (T)obj;
            try
            {
                t = (T)Convert.ChangeType(obj, typeof(T));
            }
            catch { }
        }
        return t;
    }

    /// <summary>
    /// 设置迭代器的下一个元素，如果不是支持的类型则改为可以转换的T类型用于外部接受
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="rt"></param>
    /// <param name="dt"></param>
    /// <param name="returnAction"></param>
    /// <returns></returns>
    public static IEnumerator GetNextElement<T>(this IEnumerable array,out T rt,T dt=default(T),CzfEvent<T> returnAction=null)
    {
        // A null sequence is replaced by an array of nulls, so the call yields the default instead
        // of failing.
        return array != null ? GetNextElement<T>(array.GetEnumerator(), out rt, dt, returnAction) : GetNextElement<T>(nullDefaultArray.GetEnumerator(), out rt, dt, returnAction);
    }
    /// <summary>
    /// Every entry is null, so stepping through it only produces the default value.
    /// </summary>
    static object[] nullDefaultArray = new object[100];
    /// <summary>
    /// Advances the enumerator once and puts the converted current item in rt, or dt when the
    /// sequence is exhausted or the item is null. It also hands that value to returnAction. It
    /// returns the same enumerator for the next call, or one over nulls once the end is reached, so
    /// later calls keep producing dt.
    /// </summary>
    public static IEnumerator GetNextElement<T>(this IEnumerator array, out T rt, T dt = default(T), CzfEvent<T> returnAction = null)
    {
        if (array == null || array.MoveNext() == false)
        {
            rt = dt;
            if (returnAction != null)
            {
                returnAction(rt);
            }
            return nullDefaultArray.GetEnumerator();
        }
        object file = array.Current;
        if (file == null)
        {
            rt = dt;
            if (returnAction != null)
            {
                returnAction(rt);
            }
        }
        else
        {
            rt = file.ChangeType<T>(dt);
            if (returnAction != null)
            {
                returnAction(rt);
            }
        }
        return array;
    }

    /// <summary>
    /// 从一个16进制字符串转换出一个Color
    /// </summary>
    /// <param name="hex"></param>
    /// <returns></returns>
    public static Color HexStringToColor(this string hex)
    {
        // Reads the first eight characters as RRGGBBAA pairs. Shorter strings give white, and a
        // pair that fails to parse leaves its channel at 0. For example, "FF000080" gives red at
        // alpha 128/255.
        if (hex.Length >= 8)
        {
            byte R = 0;
            byte G = 0;
            byte B = 0;
            byte A = 0;
            byte.TryParse(hex.Substring(0, 2), NumberStyles.HexNumber, null, out R);
            byte.TryParse(hex.Substring(2, 2), NumberStyles.HexNumber, null, out G);
            byte.TryParse(hex.Substring(4, 2), NumberStyles.HexNumber, null, out B);
            byte.TryParse(hex.Substring(6, 2), NumberStyles.HexNumber, null, out A);
            return new Color(R / 255f, G / 255f, B / 255f, A / 255f);
        }
        else
        {
            return Color.white;
        }
    }
    /// <summary>
    /// 从RGB得到Color
    /// </summary>
    /// <param name="R"></param>
    /// <param name="G"></param>
    /// <param name="B"></param>
    /// <returns></returns>
    public static Color RGBToColor(int R, int G, int B)
    {
        // Any other values are divided by 255, and alpha is 1.
        if (R==255 && G==255 && B==255)
            return Color.white;
        return new Color(R / 255f, G / 255f, B / 255f);
    }

    /// <summary>
    /// 输入一个屏幕坐标，得到rect矩形坐标系下的子坐标
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="screenPos"></param>
    /// <returns></returns>
    public static Vector2 Screen2UILocalPosition(this RectTransform rect, Vector2 screenPos)
    {
        Vector2 v;
        Canvas canvas = rect.GetComponentInParent<Canvas>();
        // The point is mapped into the parent's rectangle, so the result can be compared with this
        // element's localPosition. The enclosing canvas's worldCamera serves as the event camera.
        RectTransform rectF = rect.parent.GetComponent<RectTransform>();
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectF, screenPos, canvas.worldCamera, out v))
        {
            return v;
        }
        else
        {
            // On failure it logs an error and returns the zero vector.
            Debug.LogError("未输出UI坐标");
            return Vector2.zero;
        }
    }

    public static Vector2 World2UILocalPosition(this RectTransform rect, Vector3 worldPos)
    {
        // Converts through Camera.main into screen space, then through Screen2UILocalPosition.
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPos);
        return Screen2UILocalPosition(rect, screenPos);
    }

    /// <summary>
    /// Compares dot-separated integer parts, treating missing parts of version as 0. It returns
    /// false only when serverV is higher at the first part that differs. For example, ("1.2","1.3")
    /// gives true, ("1.4","1.3") gives false and ("1.3","1.3") gives true.
    /// </summary>
    public static bool CheckVersion(string serverV, string version)
    {
        string[] newVs = serverV.Split('.');
        string[] oldVs = version.Split('.');
        for (int i = 0; i < newVs.Length; i++)
        {
            int new1 = System.Convert.ToInt32(newVs[i]);
            int old1 = i < oldVs.Length ? System.Convert.ToInt32(oldVs[i]) : 0;
            if (new1 < old1)
            {
                return true;
            }
            else if (new1 > old1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True if any element of array equals any of ts by object.Equals; a null or empty array gives
    /// false.
    /// </summary>
    public static bool Constains<T>(this T[] array,params T[] ts)
    {
        if (array == null || array.Length == 0)
        {
            return false;
        }
        foreach (var item in array)
        {
            foreach (var item2 in ts)
            {
                if (object.Equals(item, item2))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
