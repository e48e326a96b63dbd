/*
 * Collects one game's moves together with their board hashes and posts them as JSON to serverURL.
 * For each move, setMarker captures the piece's encoding, setHash stores the hash, and addData
 * encodes the same piece again and appends everything. sendMoveData is a coroutine that the caller
 * has to start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class MoveData_ForAI {

	/// <summary>
	/// Replaced by the moveData_url value when NetworkManager receives the GameInfo object.
	/// </summary>
	public static string serverURL = "http://203.0.113.10:8080/";
	public static List<GroupMember> groupMemberList = new List<GroupMember>();

	private MarkerLogic marker;
	private uint tempMove;
	private ulong tempHash;

	private List<uint> hashes1 = new List<uint>();
	private List<uint> hashes2 = new List<uint>();
	private List<uint> moves = new List<uint>();

	public void setHash(ulong hash) {
		tempHash = hash;
	}
	
	public void setMarker(MarkerLogic _marker) {
		marker = _marker;
		tempMove = marker.getEncodingData(true);
	}

	public void addData() {
		// The second encoding goes above the first, shifted left by EncodingSize bits, so one uint
		// holds both.
		tempMove |= marker.getEncodingData(true) << MarkerLogic.EncodingSize;

		moves.Add(tempMove);

		// Splits the hash into bits 0–29 and bits 30–59, and bits 60–63 are dropped; e.g. a hash
		// of 2^30 + 5 gives 5 and 1.
		hashes1.Add((uint) (tempHash & 0x3FFFFFFF));
		hashes2.Add((uint) ((tempHash & 0x0FFFFFFFC0000000ul) >> 30));
	}

	public IEnumerator sendMoveData(bool isAI) {
		StringBuilder sb = new StringBuilder();
		JsonWriter writer = new JsonWriter(sb);

		writer.WriteObjectStart();
		writer.WritePropertyName("hashes1");
		writer.WriteArrayStart();
		foreach( int value in hashes1 )
			writer.Write(value);
		writer.WriteArrayEnd();
		writer.WritePropertyName("hashes2");
		writer.WriteArrayStart();
		foreach( int value in hashes2 )
			writer.Write(value);
		writer.WriteArrayEnd();
		writer.WritePropertyName("moves");
		writer.WriteArrayStart();
		foreach( int value in moves )
			writer.Write(value);
		writer.WriteArrayEnd();
		writer.WriteObjectEnd();

		WWWForm form = new WWWForm();
		form.AddField("moveData", sb.ToString());
		form.AddField("isAI", isAI ? "1" : "0");
		
		WWW postRequest = new WWW(serverURL, form);

		// Only waits for the request to finish; the response is never read.
		yield return postRequest;
    }
}
