/*
 * Carries one network message: its NetMessageType and its raw payload bytes.
 */
using UnityEngine;
using PrideNor;
using WelviTor;

/// <summary>
/// 网络消息协议
/// </summary>
public class NetMessage
{
    public NetMessageType type;
    public byte[] bytes;
}
