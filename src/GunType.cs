/// <summary>
/// Two gun kinds, valued 0 and 1 by declaration order.
/// </summary>
public enum GunType
{
    GunStandard,
    GunWingManSupport
}
