/// <summary>
/// Implemented by objects that take a later initialization call carrying an int command.
/// </summary>
public interface IDeferrable
{
  void OnDeferredInitialize(int cmd);
}
