// Stand-in for the Google Play Games plug-in: no network. Sign-in takes the device's signed-in
// account, named by the environment variable PLAY_GAMES_ACCOUNT; unset or empty, it fails.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        internal static PlayGamesPlatform instance;
        readonly LocalUser user = new LocalUser();

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();
        public ILocalUser localUser => user;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => instance ??= new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// silent is ignored here, and the result reaches callback before Authenticate returns.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            string account = Environment.GetEnvironmentVariable("PLAY_GAMES_ACCOUNT");
            user.authenticated = !string.IsNullOrEmpty(account);
            user.userName = user.authenticated ? account : "";
            callback(user.authenticated);
        }

        public void SignOut()
        {
            user.authenticated = false;
            user.userName = "";
        }

        public void ShowLeaderboardUI() => Debug.Log("Leaderboard shown");

        class LocalUser : ILocalUser
        {
            public string userName { get; set; } = "";
            public bool authenticated { get; set; }
        }
    }
}
