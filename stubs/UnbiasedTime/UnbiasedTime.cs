// Stand-in for the UnbiasedTime plugin: the device's clock (no boot-time or network time here).
using System;

public class UnbiasedTime
{
	public static readonly UnbiasedTime Instance = new UnbiasedTime();

	public DateTime Now()
	{
		return DateTime.Now;
	}
}
