/// <summary>
/// Store choices; iOS names the store, separate from OS.iOS.
/// </summary>
public enum Store
{
	iOS, GooglePlay, Amazon
}
