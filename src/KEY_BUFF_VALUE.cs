/// <summary>
/// Saved "KeyStatusBuff" values; a buff won by video is stored as BuffManager's Active (2).
/// </summary>
public enum KEY_BUFF_VALUE
{
    Activated_Free = 2
}
