/// <summary>
/// Plane kinds, each small or large, with None first.
/// </summary>
public enum PlaneType
{
	None, SmallProp, LargeProp, SmallJet, LargeJet, SmallSeaplane, LargeSeaplane
}
