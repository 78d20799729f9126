/// <summary>
/// Exposes grab and takedown distances; IActor declares the same two properties.
/// </summary>
public interface IStruggleable
{
  float GrabDistance { get; }
  float TakedownDistance { get; }
}
