/*
 * Running clock in seconds, fed by the music manager's updates and used to timestamp play, pause
 * and stop.
 */
namespace Ralmevan.CustomizableOST;

internal static class TimeKeeper
{
    public static double Current { get; private set; }

    public static void AddDelta(double deltaTime)
    {
        // Resets to zero when the sum is no longer finite.
        if (double.IsInfinity(Current) || double.IsNaN(Current))
        {
            Current = 0;
        }

        Current += deltaTime;
    }
}
