/// <summary>
/// Delegate type for handlers that take a BodyPart and return nothing.
/// </summary>
public delegate void BreakAwayEndDelegate( BodyPart part );
