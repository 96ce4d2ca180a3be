/// <summary>
/// Two void callback signatures for handlers: one receives a CEvent argument and one takes no
/// arguments.
/// </summary>
public delegate void DataEventHandlerFunction( CEvent e );

public delegate void EventHandlerFunction();
