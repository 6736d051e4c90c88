#pragma warning disable 1591

namespace GooglePlayGames.BasicApi
{
    
    /// <summary>Delegate used to receive invitations.</summary>
    /// <param name="invitation">The invitation (as a snapshot).</param>
    /// <param name="shouldAutoAccept">True if the app should automatically accept.</param>
    public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);

}
