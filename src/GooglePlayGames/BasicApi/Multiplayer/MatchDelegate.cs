namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>Delegate used to receive matches.</summary>
    /// <param name="match">The match (as a snapshot).</param>
    /// <param name="shouldAutoLaunch">True if the game should be automatically
    /// launched (because the user tapped on a "play now" button in a multiplayer
    /// notification).</param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
