/// <summary>
/// Plain property containers carried as GameEvent payloads, one each for business, resource,
/// progression and design analytics events.
/// </summary>
public class AnalyticBusinessEventData
{

    public AnalyticBusinessEventData()
    {
    }

    public int Amount { get; set; }
    public string CartType { get; set; }
    public string Currency { get; set; }
    public string ItemType { get; set; }
    public string ItemId { get; set; }
    public string Receipt { get; set; }
}

public class AnalyticResourceEventData
{

    public AnalyticResourceEventData()
    {
    }

    public float Amount { get; set; }
    /// <summary>
    /// Flow is parsed with Enum.Parse, so it must name a GAResourceFlowType member or be a numeric
    /// string.
    /// </summary>
    public string Flow { get; set; }
    public string Currency { get; set; }
    public string ItemType { get; set; }
    public string ItemId { get; set; }

   
}

public class AnalyticProgressionEventData
{

    public AnalyticProgressionEventData()
    {

    }

    public string EventName { get; set; }
    public int EventValue { get; set; }

 }

public class AnalyticDesignEventData
{

    public AnalyticDesignEventData()
    {

    }

    /// <summary>
    /// EventName is rewritten before sending: spaces and known prefixes and suffixes are changed,
    /// and the result is lowercased.
    /// </summary>
    public string EventName { get; set; }
    public float EventValue { get; set; }
 }
