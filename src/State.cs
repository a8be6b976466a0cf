/// <summary>
/// The life of a screen (field, popup, wagon): opening, running, closing.
/// </summary>
public enum State
{
	None = -1,
	Open,
	Running,
	Close,
}
