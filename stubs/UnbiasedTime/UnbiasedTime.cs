// Stand-in for the Unbiased Time plugin (a clock the player can't cheat by changing the device time): the system clock
// when the game started, advanced by the game's own frames (Time.realtimeSinceStartup), so that waiting in the host
// passes time for the game's clocks too, and by a tick at each reading, as a device's clock moves on between calls.
using System;

public class UnbiasedTime
{
    private readonly DateTime _start = DateTime.Now;
    private long _readings;

    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    public DateTime Now() => _start.AddSeconds(UnityEngine.Time.realtimeSinceStartup).AddTicks(++_readings);
}
