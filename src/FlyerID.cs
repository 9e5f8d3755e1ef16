/// <summary>
/// Ship ids in the flyer table that the tutorials check.
/// </summary>
public static class FlyerID
{
	/// <summary>
	/// The ship the first survival ticket (15 seconds) redeems in the token tutorial.
	/// </summary>
	public const int Token = 1;

	/// <summary>
	/// The ship whose combo the combo tutorial unlocks.
	/// </summary>
	public const int PaperPlane = 8;
}
