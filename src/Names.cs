/// <summary>
/// Groups fixed string values into static classes, one per kind of key: music, box contents,
/// voices, levels, mission categories and options. Each member is a const, so C# copies its value
/// into every use at compile time, and callers in other assemblies need rebuilding after a change.
/// </summary>
internal static class BgmNames
{
    public const string bgm = "bgm";
}

internal static class BoxContentType
{
    public const string bctText = "text";
    public const string bctChip = "chip";
    public const string bctDiamond = "diamond";
    public const string bctTicket = "ticket";
    public const string bctItem = "item";
}

internal static class CardrankVoiceNames
{
    public const string bigcards = "bigcards";
    public const string ddouble = "double";
    /// <summary>
    /// Named ddouble because double is a C# keyword; the string value itself stays "double".
    /// </summary>
    public const string sixdevils = "sixdevils";
    public const string smallcards = "smallcards";
    public const string twins = "twins";
}

internal static class GameVoiceNames
{
    public const string allin = "allin";
    public const string bet = "bet";
    public const string call = "call";
    public const string check = "check";
    public const string fold = "fold";
    public const string raise = "raise";
}

internal static class LevelNames
{
    /// <summary>
    /// Values start with capitals, unlike the other classes here; default C# string equality is
    /// case-sensitive, so "intro" would not match.
    /// </summary>
    public const string lvIntro = "Intro";
    public const string lvMain = "Main";
    public const string lvGame = "Game";
    public const string lvtutorial = "Tutorial";
    public const string lvtutorialGame = "TutorialGame";
}

internal static class MissionCategory
{
    public const string mcPlay = "play";
    public const string mcMoney = "money";
    public const string mcSocial = "social";
    public const string mcOther = "other";
}

internal static class OptionNames
{
    /// <summary>
    /// Values use snake_case, so keys must match exactly, e.g. bgm_sound, not bgmSound.
    /// </summary>
    public const string opBgmSound = "bgm_sound";
    public const string opSfxSound = "sfx_sound";
    public const string opVoice = "voice";
    public const string opLanguage = "language";
    public const string opVoiceGender = "voice_gender";
    public const string opRoomType = "room_type";
    public const string opRoomSpeed = "room_speed";
    public const string opRoomMaxPlayer = "room_max_player";
    public const string opInviteRoom = "invite_room";
}
