/*
 * Clamps an integer into the inclusive range min to max. For example, 7 with bounds 0 to 3 gives
 * 3, and -2 gives 0.
 */
namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

public static class IndexHelper
{
    public static int KeepInBounds(
        this int value,
        int min,
        int max)
    {
        return Math.Max(min, Math.Min(max, value));
    }
}
