/// <summary>
/// String keys for analytics event parameters, shared so that every sender spells them the same
/// way.
/// </summary>
public static class AnalyticsParam
{
    public const string ITEM_NAME = "item_name";
    public const string ITEM_ID = "item_id";
    public const string CONTENT = "content";
    // The key AnalyticHelper.GetDefaultParam writes.
    public const string LOCATION = "location";
}
