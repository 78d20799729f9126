/// <summary>
/// Delegate type for handlers that receive a sender object and CheckPointEventArgs.
/// </summary>
public delegate void CheckPointEventHandler(object sender, CheckPointEventArgs eventArguments);
