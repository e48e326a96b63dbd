/*
 * Records a game as parallel lists of start and end position indices plus per-move times, and
 * serialises them with the player flags to JSON. It can also rebuild the lists from that JSON.
 * setStartPositionIndex holds an index until setEndPositionIndex appends the pair, while setTime
 * appends on its own, so the caller keeps timeList aligned. sendMoveData posts the JSON with the
 * player's nickname through NetworkManager without waiting for a reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MoveData_ForGibo {

	public bool isStartPlayer1;
	public bool isWinPlayer1;
	public DateTime updateTime;

	public List<int> startPositionIndexList = new List<int>();
	public List<int> endPositionIndexList = new List<int>();
	public List<int> timeList = new List<int>();

	private int tempPositionIndex;

	public void setStartPositionIndex(MarkerLogic marker) {
		tempPositionIndex = MarkerLogic.getPositionIndex(marker);
	}

	public void setEndPositionIndex(MarkerLogic marker) {
		int positionIndex = MarkerLogic.getPositionIndex(marker);

		startPositionIndexList.Add(tempPositionIndex);
		endPositionIndexList.Add(positionIndex);
	}

	public void setTime(float time) {
		// Fractions are truncated, e.g. 12.9 is stored as 12.
		timeList.Add((int) time);
	}
	
	private string getEncodingData() {
		var json = new JSONObject();

		var jsonStartList = new JSONObject();
		foreach( int value in startPositionIndexList ) {
			jsonStartList.Add(value);
		}
		
		json.AddField("startPositionIndexList", jsonStartList);

		var jsonEndList = new JSONObject();
		foreach( int value in endPositionIndexList ) {
			jsonEndList.Add(value);
		}

		json.AddField("endPositionIndexList", jsonEndList);

		var jsonTimeList = new JSONObject();
		foreach( int value in timeList ) {
			jsonTimeList.Add(value);
		}

		json.AddField("timeList", jsonTimeList);
		json.AddField("isStartPlayer1", isStartPlayer1);
		json.AddField("isWinPlayer1", isWinPlayer1);
		// Writes the current UTC time, not the updateTime field, as the string form of
		// DateTime.ToBinary.
		json.AddField("updateTime", System.DateTime.UtcNow.ToBinary().ToString());
		
		return json.ToString();
	}

	public void parseEncodingData(string jsonData) {
		JSONObject json = new JSONObject(jsonData);
		
		isStartPlayer1 = json["isStartPlayer1"].b;
		isWinPlayer1 = json["isWinPlayer1"].b;

		long tempLong;
		// If the string does not parse, tempLong stays 0 and FromBinary(0) is used.
		long.TryParse(json["updateTime"].str, out tempLong);
		updateTime = System.DateTime.FromBinary(tempLong);

		// Values are appended, so parsing into an object whose lists already hold data mixes the
		// two games.
		var startList = json["startPositionIndexList"];
		for( int i = 0; i < startList.Count; i++ ) {
			int index = (int) startList[i].n;
			startPositionIndexList.Add(index);
		}

		var endList = json["endPositionIndexList"];
		for( int i = 0; i < endList.Count; i++ ) {
			int index = (int) endList[i].n;
			endPositionIndexList.Add(index);
		}

		var times = json["timeList"];
		for( int i = 0; i < times.Count; i++ ) {
			int time = (int) times[i].n;
			timeList.Add(time);
		}
	}

	public void sendMoveData() {
		var data = new Dictionary<string, object>();
		data.Add("nickname", GameData.getNickname());
		data.Add("gibo", getEncodingData());

		NetworkManager.sendPacketAsync("setGibo", data);
	}
}
