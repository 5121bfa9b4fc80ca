/// <summary>
/// DataEventHandlerFunctionに渡すイベント
/// </summary>
public class CEvent
{
}
