/// <summary>
/// Callback shapes: one receives a CEvent argument, the other takes nothing.
/// </summary>
public delegate void DataEventHandlerFunction( CEvent e );

public delegate void EventHandlerFunction( );
