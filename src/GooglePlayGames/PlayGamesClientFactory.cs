#if UNITY_ANDROID
using GooglePlayGames.Android;
#endif

using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
	class PlayGamesClientFactory {

		// this is the function that allows to build a platform specific
		// client
		internal static IPlayGamesClient GetPlatformPlayGamesClient() {

            if (Application.isEditor)
            {
                return new DummyClient();
            }
            else
            {
#if UNITY_ANDROID
                return new AndroidClient();
#else
				return new DummyClient();
#endif
            }
        }
	}
}
