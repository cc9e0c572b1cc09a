/*
 * Wraps Unity's Social API with the Google Play Games platform for sign-in and achievements. The
 * static constructor seeds IsAuthenticated from the current local user. SignIn stores each
 * authentication result in IsAuthenticated and persists it as 1 or 0 in PlayerPrefs, which
 * IsAuthenticatedLocal reads back across launches. The achievement calls check IsAuthenticated
 * first and answer false through the callback when not signed in.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class GameService
{
    private static readonly string PlayerPrefsKey;

    /// <summary>
    /// Runs once before any static member is first used, so the initial authenticated flag reflects
    /// Social.localUser at that moment.
    /// </summary>
    static GameService()
    {
        PlayerPrefsKey = "GameServiceLoggedIn";
        IsAuthenticated = Social.localUser.authenticated;
    }

    /// <summary>
    /// 認証に成功しているか？
    /// </summary>
    public static bool IsAuthenticated
    {
        get;
        private set;
    }

    /// <summary>
    /// 認証中か？
    /// </summary>
    public static bool IsAuthenticating
    {
        get;
        private set;
    }

    /// <summary>
    /// 認証を行ったことがあるか？
    /// </summary>
    public static bool IsAuthenticatedLocal
    {
        get
        {
            return (0 != PlayerPrefs.GetInt(PlayerPrefsKey, 0));
        }
    }

    /// <summary>
    /// サインイン
    /// </summary>
    /// <param name="callback"></param>
    public static void SignIn( Action<bool> callback )
    {
        //--------------------------------
        //  google認証系開始
        //--------------------------------
        PlayGamesPlatform.Activate();

        // Activate above still runs on this path; an already signed-in user gets true at once,
        // without touching PlayerPrefs.
        if ( IsAuthenticated )
        {
            if ( null != callback )
            {
                callback( true );
            }

            return;
        }

        IsAuthenticating = true;

        Social.localUser.Authenticate( bSuccess =>
        {
            IsAuthenticating = false;

            IsAuthenticated = bSuccess;

            // The flag is saved on failure too, so a failed sign-in clears a previous success.
            PlayerPrefs.SetInt( PlayerPrefsKey, bSuccess ? 1 : 0 );
            PlayerPrefs.Save();

            if ( null != callback )
            {
                callback( bSuccess );
            }
        } );
    }

    /// <summary>
    /// サインアウト
    /// </summary>
    public static void SignOut()
    {
        if ( false == IsAuthenticated )
        {
            return;
        }

        // IsAuthenticated is cleared only when the active platform is Play Games, but the saved
        // flag below is reset either way.
        PlayGamesPlatform platform = Social.Active as PlayGamesPlatform;
        if ( null != platform )
        {
            platform.SignOut();
            IsAuthenticated = false;
        }

        PlayerPrefs.SetInt( PlayerPrefsKey, 0 );
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 達成状況をGoogle Play Gamesのアプリで表示
    /// </summary>
    public static void ShowAchievement()
    {
        if ( false == IsAuthenticated )
        {
            return;
        }

        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// 実績解除
    /// </summary>
    /// <param name="achievementId"></param>
    public static void UnlockAchieve( string achievementId, Action<bool> callback )
    {
        if ( false == IsAuthenticated )
        {
            if ( null != callback )
            {
                callback( false );
            }

            return;
        }

        ReportAchievementProgress( achievementId, 100.0, callback );
    }

    /// <summary>
    /// 実績解除の状況報告
    /// </summary>
    /// <param name="achievementId"></param>
    /// <param name="progress">進捗状況（100で解除）</param>
    public static void ReportAchievementProgress( string achievementId, double progress, Action<bool> callback )
    {
        if ( false == IsAuthenticated )
        {
            if ( null != callback )
            {
                callback( false );
            }

            return;
        }

        Social.ReportProgress( achievementId, progress, callback );
    }

    /// <summary>
    /// 実績のリセット
    /// </summary>
    public static void ResetAllAchievement()
    {
        if ( false == IsAuthenticated )
        {
            return;
        }
    }
}
