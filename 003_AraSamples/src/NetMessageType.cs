/// <summary>
/// Kinds of network message event: recive, open and close.
/// </summary>
public enum NetMessageType
{
    recive, open, close
}
