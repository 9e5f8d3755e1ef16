/// <summary>
/// One released version: its number, e.g. "5.0.3", and its place in the release order.
/// </summary>
public class TrackedBundleVersionInfo
{
	public readonly string version;
	public readonly int index;

	public TrackedBundleVersionInfo(string version, int index)
	{
		this.version = version;
		this.index = index;
	}
}
