/// <summary>
/// The two mobile platforms the game can be built for.
/// </summary>
public enum OS
{
	iOS, Android
}
