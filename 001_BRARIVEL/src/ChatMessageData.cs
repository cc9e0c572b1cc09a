/// <summary>
/// One chat entry: sender name, text, integer color and time string.
/// </summary>
public struct ChatMessageData
{
	public string name;
	public string text;
	public int color;
	public string time;
}
