// Stand-in for the Play Games plug-in's multiplayer types (not the plug-in): bare types for the delegates.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }

	public class TurnBasedMatch { }
}
