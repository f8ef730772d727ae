// Stand-in for Photon PUN classic. No game server is rebuilt: one local client, always the master
// client of its own room. Callbacks go by name to every active MonoBehaviour, one batch a frame;
// RPCs run at once on this client; the host can take the network down.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour { }
}

namespace ExitGames.Client.Photon
{
    /// <summary>A missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }
    }
}

namespace ExitGames.Client.GUI
{
    public enum GizmoType { WireSphere, Sphere, WireCube, Cube }
}

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute { }

public enum PhotonTargets { All, AllViaServer, AllBufferedViaServer }

public enum DisconnectCause { ExceptionOnConnect, ClientTimeout }

public class RoomOptions { public byte maxPlayers; }
public class TypedLobby { }

public class PhotonPlayer
{
    public readonly int ID;
    public readonly ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
    internal PhotonPlayer(int id) { ID = id; }

    /// <summary>Merges the given properties into this player's; a null value removes its key.</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        // This stub raises no OnPhotonPlayerPropertiesChanged callback after the change, unlike
        // PUN, which raises it.
        foreach (var pair in propertiesToSet.ToList())
            if (pair.Value == null) customProperties.Remove(pair.Key); else customProperties[pair.Key] = pair.Value;
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    [NonSerialized] internal PhotonPlayer ownerField;
    public PhotonPlayer owner => ownerField ?? PhotonNetwork.player;
    public bool isMine => owner == PhotonNetwork.player;

    public static PhotonView Get(Component component) => component.GetComponent<PhotonView>();

    /// <summary>Calls the [PunRPC] methods of that name on this view's object, at once, on this client.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        // The target is ignored here, so AllViaServer and AllBufferedViaServer also run at once
        // and only on this client. PUN sends those through the server, and for the buffered target
        // it also replays the call to players who join later.
        foreach (UnityEngine.MonoBehaviour b in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToList())
            foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                         .Where(m => m.Name == methodName && m.GetCustomAttribute<PunRPC>() != null))
            {
                try { m.Invoke(b, parameters ?? new object[0]); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
    }
}

public static class PhotonGameObjectExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
    public static PhotonView[] GetPhotonViewsInChildren(this GameObject go) => go.GetComponentsInChildren<PhotonView>();
}

public static class PhotonNetwork
{
    public static int sendRate, sendRateOnSerialize;
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(1);
    public static bool connected { get; private set; }
    public static bool inRoom { get; private set; }
    public static bool isMasterClient => inRoom;
    /// <summary>
    /// This is the local game time, unlike PUN, where PhotonNetwork.time is the server's clock
    /// shared by the clients in the room.
    /// </summary>
    public static double time => Time.time;

    /// <summary>The host's: prefabs by the names that Instantiate takes, and the device's network.</summary>
    public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    public static bool networkUp { get; private set; } = true;

    static readonly List<Action> queue = new List<Action>();
    static readonly List<PhotonView> instantiated = new List<PhotonView>();
    static int lastPlayerView, lastSceneView;

    internal static void ResetState()
    {
        prefabs.Clear(); queue.Clear(); instantiated.Clear();
        connected = inRoom = false; networkUp = true;
        lastPlayerView = lastSceneView = 0;
        player = new PhotonPlayer(1);
    }

    /// <summary>Sends the callbacks queued since the last frame.</summary>
    internal static void Pump()
    {
        var batch = queue.ToList();
        queue.Clear();
        foreach (Action callback in batch) callback();
    }

    static void Callback(string name, params object[] args) => queue.Add(() => Engine.Broadcast(name, false, args));

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (!networkUp)
        {
            Callback("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
            return false;
        }
        connected = true;
        Callback("OnJoinedLobby");
        return true;
    }

    /// <summary>No other room exists, so joining a random one always fails.</summary>
    public static bool JoinRandomRoom()
    {
        Callback("OnPhotonRandomJoinFailed");
        return connected;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected) return false;
        queue.Add(() => inRoom = connected);
        Callback("OnCreatedRoom");
        Callback("OnJoinedRoom");
        return true;
    }

    public static void Disconnect()
    {
        if (!connected) return;
        Leave();
        Callback("OnDisconnectedFromPhoton");
    }

    /// <summary>The host's: the device's network goes down or comes back.</summary>
    public static void SetNetwork(bool up)
    {
        networkUp = up;
        if (up || !connected) return;
        Leave();
        Callback("OnConnectionFail", DisconnectCause.ClientTimeout);
        Callback("OnDisconnectedFromPhoton");
    }

    static void Leave()
    {
        foreach (PhotonView view in instantiated.ToList()) Destroy(view);
        connected = inRoom = false;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) =>
        Spawn(prefabName, position, rotation, player.ID * 1000 + ++lastPlayerView);

    /// <summary>
    /// The owner is set to the local player, and the group and data arguments are ignored. In PUN,
    /// by contrast, a scene object belongs to the room rather than to a player and carries its data
    /// as instantiation data.
    /// </summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data) =>
        Spawn(prefabName, position, rotation, ++lastSceneView);

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int viewID)
    {
        GameObject go = Engine.Clone(prefabs[prefabName]);
        PhotonView view = go.GetPhotonView();
        view.viewID = viewID;
        view.ownerField = player;
        instantiated.Add(view);
        go.transform.position = position;
        go.transform.rotation = rotation;
        Engine.ActivateIfLive(go);
        return go;
    }

    public static void Destroy(GameObject go) => Destroy(go.GetPhotonView());

    public static void Destroy(PhotonView view)
    {
        instantiated.Remove(view);
        UnityEngine.Object.Destroy(view.gameObject);
    }
}
