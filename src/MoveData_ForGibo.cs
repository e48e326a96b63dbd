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
		timeList.Add((int) time);
	}
	
	private string getEncodingData() {
		var json = new JSONObject();

		var jsonList = new JSONObject();
		foreach( int value in startPositionIndexList ) {
			jsonList.Add(value);
		}
		
		json.AddField("startPositionIndexList", jsonList);

		var jsonList2 = new JSONObject();
		foreach( int value in endPositionIndexList ) {
			jsonList2.Add(value);
		}

		json.AddField("endPositionIndexList", jsonList2);

		var jsonList3 = new JSONObject();
		foreach( int value in timeList ) {
			jsonList3.Add(value);
		}

		json.AddField("timeList", jsonList3);
		json.AddField("isStartPlayer1", isStartPlayer1);
		json.AddField("isWinPlayer1", isWinPlayer1);
		json.AddField("updateTime", System.DateTime.UtcNow.ToBinary().ToString());
		
		return json.ToString();
	}

	public void parseEncodingData(string jsonData) {
		JSONObject json = new JSONObject(jsonData);
		
		isStartPlayer1 = json["isStartPlayer1"].b;
		isWinPlayer1 = json["isWinPlayer1"].b;

		long tempLong;
		long.TryParse(json["updateTime"].str, out tempLong);
		updateTime = System.DateTime.FromBinary(tempLong);

		var list = json["startPositionIndexList"];
		for( int i = 0; i < list.Count; i++ ) {
			int index = (int) list[i].n;
			startPositionIndexList.Add(index);
		}

		var list2 = json["endPositionIndexList"];
		for( int i = 0; i < list2.Count; i++ ) {
			int index = (int) list2[i].n;
			endPositionIndexList.Add(index);
		}

		var list3 = json["timeList"];
		for( int i = 0; i < list3.Count; i++ ) {
			int index = (int) list3[i].n;
			timeList.Add(index);
		}
	}

	public void sendMoveData() {
		var data = new Dictionary<string, object>();
		data.Add("nickname", GameData.getNickname());
		data.Add("gibo", getEncodingData());

		NetworkManager.sendPacketAsync("setGibo", data);
	}
}
