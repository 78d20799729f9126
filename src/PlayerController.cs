/// <summary>
/// Empty Controller subtype with no behavior of its own.
/// </summary>
public class PlayerController : Controller
{
}
