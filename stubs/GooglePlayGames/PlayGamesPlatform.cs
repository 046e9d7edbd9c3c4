// Stands in for Google Play Games' platform: activation and the saved-games client (files on this machine).
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private readonly ILocalUser user;
        private readonly ISavedGameClient savedGame = new LocalSavedGameClient();

        private PlayGamesPlatform(ILocalUser user)
        {
            this.user = user;
        }

        /// <summary>
        /// The same player who signed in on the platform that was active before.
        /// </summary>
        public ILocalUser localUser
        {
            get { return user; }
        }

        public ISavedGameClient SavedGame
        {
            get { return savedGame; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform(Social.Active.localUser);
            }
        }

        /// <summary>
        /// Makes the platform Social.Active.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
            Social.Active = instance;
            return instance;
        }
    }
}
