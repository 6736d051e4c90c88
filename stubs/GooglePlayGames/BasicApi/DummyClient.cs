// Stand-in for the Play Games plug-in's client (not the plug-in): the sign-in service is not reached;
// DummyClient signs a stand-in player in at once.
using System;

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// The calls PlayGamesPlatform makes on its client.
	/// </summary>
	public interface IPlayGamesClient
	{
		void Authenticate(Action<bool> callback);
		bool IsAuthenticated();
		void SignOut();
		string GetUserId();
		string GetUserDisplayName();
	}

	public class DummyClient : IPlayGamesClient
	{
		private bool authenticated;

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			if (callback != null) callback(true);
		}

		public bool IsAuthenticated()
		{
			return authenticated;
		}

		public void SignOut()
		{
			authenticated = false;
		}

		public string GetUserId()
		{
			return authenticated ? "stand-in-player" : string.Empty;
		}

		public string GetUserDisplayName()
		{
			return authenticated ? "Stand-in Player" : string.Empty;
		}
	}
}
