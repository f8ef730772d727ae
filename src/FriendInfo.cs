using UnityEngine;


/// <summary>Used in PhotonNetwork.FindFriends()</summary>
public class FriendInfo
{
    /// <summary>Name of that player in that game.</summary>
    public string Name { get; protected internal set; }

    /// <summary>Online state of the player.</summary>
    public bool IsOnline { get; protected internal set; }

    /// <summary>The room the player is in (null if not known or no joined).</summary>
    /// <remarks>
    /// Promoted to the master server, players who are on the master server were reported to have no room.
    /// Players who are on the frontend, are reported to have a room (even if that's not true).
    ///
    /// The 'inRoom' and 'none' reports seem to be accurate. So you can use this bool to find out if a
    /// player is playing on a game server or on the master server. And that's it.
    /// </remarks>
    public string Room { get; protected internal set; }

    /// <summary>
    /// Requires both conditions. An offline player never counts as in a room, and an empty Room
    /// string counts the same as null.
    /// </summary>
    public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty(this.Room); } }

    public override string ToString()
    {
        // Yields one of three states: offline, "playing" when in a room, or "on master". For
        // example: "Name\t is: playing".
        return string.Format("{0}\t is: {1}", this.Name, !this.IsOnline?"offline":this.IsInRoom?"playing":"on master");
    }
}
