// Stand-in for Photon PUN: a client alone in its room. Connecting and joining raise their messages
// on the scene's behaviours, this client is the master, and an RPC to the others reaches nobody
// (it is only kept in the outbox). otherPlayers is set from outside, as a peer joining would set it.
using System;
using System.Collections.Generic;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { Others }

public class PhotonPlayer
{
	public int ID;
	public PhotonPlayer(int id) { ID = id; }
}

public class RoomOptions
{
	public int maxPlayers;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.outbox.Add(new KeyValuePair<string, object[]>(methodName, parameters));
	}
}

public static class PhotonNetwork
{
	public static bool autoJoinLobby = true;
	public static bool isMasterClient;
	public static PhotonPlayer[] otherPlayers = new PhotonPlayer[0];
	public static List<KeyValuePair<string, object[]>> outbox = new List<KeyValuePair<string, object[]>>();

	public static bool ConnectUsingSettings(string gameVersion)
	{
		UnityEngine.Engine.SendToAll("OnConnectedToMaster");
		return true;
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		isMasterClient = true;
		UnityEngine.Engine.SendToAll("OnJoinedRoom");
		return true;
	}

	public static void Disconnect()
	{
		isMasterClient = false;
		otherPlayers = new PhotonPlayer[0];
	}
}
