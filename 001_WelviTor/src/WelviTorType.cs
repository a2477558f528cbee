/*
 * Single-byte wire tags that come before each value; renumbering any of them breaks previously
 * written data.
 */
using System;

namespace WelviTor
{
    public enum WelviTorType
    {
        Byte = 0,
        Int16 = 1,
        Int32 = 2,
        Int64 = 3,
        Float = 4,
        String = 6,
        Array = 8,
        Null = 11,
        Hashtable = 12,
        Boolean = 13,
        DateTime = 14,
        UInt32 = 15
    }

    public delegate void EventException(Exception e);
}
