// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): Activate makes it the social platform; it never signs in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
		public static void Activate() => Social.Active = instance;
		public ILocalUser localUser => this;
		public bool authenticated => false;
		public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
		public void ShowAchievementsUI() { }
		public void SignOut() { }
	}
}
