/*
 * Return codes of the connections: Connect gives 0 when it succeeds.
 */

public static class CzfErrorCode
{
    public const int NO_ERROR = 0;
}
