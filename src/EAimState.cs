/// <summary>
/// Aim states; Side aliases Both, so both equal 3, and Uphill follows at 4.
/// </summary>
public enum EAimState
{
  None,
  Forward,
  Backward,
  Both,
  Side = Both,
  Uphill
}
