/*
 * Shared option sets for streaming projects: protection scheme, page layout, mobile info-section
 * state, chat mode, access model, nickname handling, view type, player, user lock and playback
 * logging, plus role name strings.
 */
namespace FenveDex.Core;
 
public enum DRMType
{
    None,
    WowzaSecureToken,
    EZDRM,
}
 
public enum Layout
{
    Stacked,
    SideBySide,
    SideBySide75,
}

public enum InfoSectionMobileState
{
    Normal,
    Collapse,
    Hidden
}

public enum ChatSetting
{
    /// <summary>
    /// ChatSetting and StreamType start at 1, so a default zero value matches none of their named
    /// members.
    /// </summary>
    None = 1,
    PrivateChat = 2,
    GroupChat = 3,
    GroupChatNinchat = 4,
}
 
public enum StreamType
{
    UserAccounts = 1,
    UserAccountsWithIndividualStreams = 2,
    Anonymous = 3,
    EventBrite = 4
}

public enum NickNameSetting {
    Default,
    SamePage,
    HiddenNick,
}

public enum ProjectViewType
{
    InitialView,
    TimeLog,
}

public enum VideoPlayer
{
    THEOplayer, Bitmovin,
}

public enum UserLockType
{
    IPAddressLock,
    DynamicEventAutoLogout,
    None
}

public enum YouboraLoggingType
{
    Live,
    VOD,
    Disabled,
}

public static class Roles
{    
    public const string Admin = "admin";
    public const string SuperUser = "super-user";
    public const string ProjectAdmin = "project-admin";
    public const string Moderator = "moderator";
};
