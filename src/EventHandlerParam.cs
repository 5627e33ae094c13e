/// <summary>
/// The argument a menu event hands to its handler.
/// </summary>
public class EventHandlerParam
{
}
