/*
 * Carries one network message: its NetMessageType and its raw payload bytes.
 */
using UnityEngine;
using PrideNor;
using PureMVC.Interfaces;
using WelviTor;
using PureMVC.Patterns;

/// <summary>
/// 网络消息协议
/// </summary>
public class NetMessage
{
    public NetMessageType type;
    public byte[] bytes;
}
