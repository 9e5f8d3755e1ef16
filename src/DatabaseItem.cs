/// <summary>
/// Contract for row parsing: FeedData fills an item from one CSV row, and returning false makes
/// Database drop that row.
/// </summary>
public abstract class DatabaseItem
{
    public abstract bool FeedData(string[] data);
}
