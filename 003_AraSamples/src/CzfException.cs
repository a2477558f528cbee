/*
 * An exception type plus assertion helpers. Assert throws a CzfException carrying the message when
 * the condition is false, and AssertNotNull asserts that an object is not null.
 */
using UnityEngine;
public class CzfException : UnityException
{
    public CzfException(string message) : base(message)
    {

    }
    public static void Assert(bool bln, string message = "assert fail!!!")
    {
        if (!bln)
        {
            throw new CzfException(message);
        }
    }

    public  static void AssertNotNull(object obj, string message = "obj is null!!!")
    {
        Assert(obj!=null, message);
    }
}
