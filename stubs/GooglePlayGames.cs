// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform, GooglePlayGames.BasicApi
// .PlayGamesClientConfiguration) and Unity's UnityEngine.Social with its UnityEngine.SocialPlatforms interfaces
// (plain, for running the game's scripts on .NET): a sign-in service where nobody is ever signed in; reported
// achievement progress is printed.
using System;
using System.Globalization;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Active.ReportProgress(achievementID, progress, callback);

        internal static void Reset()
        {
            Active = null;
            GooglePlayGames.PlayGamesPlatform.instance = null;
        }
    }
}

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

        PlayGamesPlatform(PlayGamesClientConfiguration configuration) { }

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) =>
            instance = new PlayGamesPlatform(configuration);

        // Makes this the platform behind UnityEngine.Social.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => user;

        // Printed; nobody is signed in, so the report is not accepted (false).
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("Social.ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
            callback?.Invoke(false);
        }

        class LocalUser : ILocalUser
        {
            // Nobody is signed in: the answer is always false.
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        }
    }
}
