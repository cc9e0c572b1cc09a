using ExitGames.Client.Photon;


/// <summary>
/// Backed by byte; None uses 255 so it stays apart from the low codes.
/// </summary>
public enum CustomAuthenticationType : byte
{
    /// <summary>AppSettings.CustomAuthenticationParameters overrides this.</summary>
    Custom = 0,

    /// <summary>Uses Steam Encrypted App Ticket returned by SteamAPI.GetAppTicket().</summary>
    Steam = 1,

    /// <summary>Uses an authentication token acquired via OAuth with Facebook.</summary>
    Facebook = 2,

    /// <summary>Disables authentication</summary>
    None = byte.MaxValue,  
};
