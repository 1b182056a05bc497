/// <summary>
/// Device kinds: phone or tablet on each of two platforms.
/// </summary>
public enum Device
{
	iPhone, iPad, AndroidPhone, AndroidTablet
}
