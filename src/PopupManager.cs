/// <summary>
/// Two enums give popup close modes and popup display effects.
/// </summary>
public enum POPUP_CLOSE_TYPE
{
    PCT_HIDE = 0,
    PCT_DESTROY = 1
}

public enum POPUP_EFFECT_TYPE
{
    PET_SCALE = 0,
    PET_MOVE = 1
}
