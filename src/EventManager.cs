/// <summary>
/// Game-wide events: fever start and end. Subscribers add and remove their handlers; the fever
/// gauge raises the start, the player's fever timer raises the end.
/// </summary>
public class EventManager
{
    public delegate void FeverEventHandler();

    public static event FeverEventHandler onFeverStart;
    public static event FeverEventHandler onFeverEnd;

    public static void FeverStart()
    {
        FeverEventHandler handler = onFeverStart;
        if (handler != null)
        {
            handler();
        }
    }

    public static void FeverEnd()
    {
        FeverEventHandler handler = onFeverEnd;
        if (handler != null)
        {
            handler();
        }
    }
}
