// Stand-in for Photon networking (PUN): not the game server. One local client in a local room, the master
// unless it joins as a guest. RPCs that reach this client call the [PunRPC] method at once; what goes to other
// clients is kept in PhotonNetwork.SentToOthers. Prefabs are found by name among the prefab templates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public class PhotonPlayer
{
    public readonly int ID;
    public readonly string NickName;
    public PhotonPlayer(int id, string nickName) { ID = id; NickName = nickName; }
    public bool IsLocal { get { return this == PhotonNetwork.player; } }
    public override string ToString() { return NickName + " #" + ID; }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    internal static int nextViewID;
    public int viewID = ++nextViewID;
    /// <summary>0 for a scene object, else the actor number of the player who made it.</summary>
    public int creatorID;
    /// <summary>null while the room (its master) controls it.</summary>
    public PhotonPlayer owner;

    public bool isSceneView { get { return creatorID == 0; } }
    public bool isMine { get { return owner == null ? PhotonNetwork.isMasterClient : owner.IsLocal; } }

    public void TransferOwnership(PhotonPlayer newOwner) { owner = newOwner; }
    public void TransferOwnership(int newOwnerID) { owner = PhotonNetwork.playerList.FirstOrDefault(p => p.ID == newOwnerID); }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target != PhotonTargets.MasterClient) PhotonNetwork.SentToOthers.Add(new PhotonNetwork.SentRpc(this, methodName, target.ToString(), parameters));
        if (target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered) Execute(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (targetPlayer.IsLocal) Execute(methodName, parameters);
        else PhotonNetwork.SentToOthers.Add(new PhotonNetwork.SentRpc(this, methodName, targetPlayer.ToString(), parameters));
    }

    void Execute(string methodName, object[] parameters)
    {
        foreach (UnityEngine.MonoBehaviour b in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo m = Engine.FindMethod(b.GetType(), methodName);
            if (m != null && m.IsDefined(typeof(PunRPC))) Engine.Call(b, methodName, parameters);
        }
    }
}

public class SupportLogging : UnityEngine.MonoBehaviour
{
    public bool LogTrafficStats;

    void Start()
    {
        Debug.Log("SupportLogging: room " + (PhotonNetwork.inRoom ? "joined" : "not joined") + ", traffic stats " + (LogTrafficStats ? "logged" : "off"));
    }
}

public static class PhotonNetwork
{
    public class SentRpc
    {
        public readonly PhotonView view;
        public readonly string method, target;
        public readonly object[] parameters;
        public SentRpc(PhotonView view, string method, string target, object[] parameters)
        {
            this.view = view; this.method = method; this.target = target; this.parameters = parameters;
        }
    }

    /// <summary>RPCs sent towards other clients, for a run to read.</summary>
    public static readonly List<SentRpc> SentToOthers = new List<SentRpc>();
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(1, "Local");
    public static readonly List<PhotonPlayer> playerList = new List<PhotonPlayer> { player };
    public static bool inRoom { get; private set; }
    static bool master;
    public static bool isMasterClient { get { return inRoom && master; } }

    /// <summary>Host side: this client joins the local room, as its master or as a guest, and every behaviour hears OnJoinedRoom.</summary>
    public static void JoinLocalRoom(bool asMaster = true)
    {
        inRoom = true;
        master = asMaster;
        Engine.Broadcast("OnJoinedRoom");
    }

    /// <summary>Host side: another player joins, and every behaviour hears OnPhotonPlayerConnected.</summary>
    public static PhotonPlayer ConnectOtherPlayer(string nickName)
    {
        PhotonPlayer other = new PhotonPlayer(playerList.Max(p => p.ID) + 1, nickName);
        playerList.Add(other);
        Engine.Broadcast("OnPhotonPlayerConnected", other);
        return other;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        return Make(prefabName, position, rotation, player);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        return Make(prefabName, position, rotation, null);
    }

    static GameObject Make(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer creator)
    {
        GameObject template = Engine.FindTemplate(prefabName);
        if (template == null) throw new ArgumentException("No prefab named " + prefabName);
        GameObject made = UnityEngine.Object.Instantiate(template, position, rotation);
        foreach (PhotonView v in made.GetComponentsInChildren<PhotonView>())
        {
            v.viewID = ++PhotonView.nextViewID;
            v.owner = creator;
            v.creatorID = creator == null ? 0 : creator.ID;
        }
        return made;
    }

    public static void Destroy(GameObject target) { UnityEngine.Object.Destroy(target); }

    internal static void ResetState()
    {
        SentToOthers.Clear();
        inRoom = false;
        player = new PhotonPlayer(1, "Local");
        playerList.Clear();
        playerList.Add(player);
    }
}
