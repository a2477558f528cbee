/// <summary>
/// Colours a displayed number can take: yellow, red, green, gray.
/// </summary>
public enum NumColor
{
    yellow,red,green,gray
}
