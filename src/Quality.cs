/// <summary>
/// Graphics quality levels, lowest first, with a separate high level per platform.
/// </summary>
public enum Quality
{
	Lowest, Low, Medium, iOSHigh, AndroidHigh
}
