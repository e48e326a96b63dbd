/*
 * Connects the game to Parse cloud functions and queries for account, leaderboard and
 * configuration data, and to Photon for two-player matches. Parse continuations only store a tag
 * and a result in static fields; Update later calls receivePacket, which dispatches on the stored
 * tag and touches the UI. Matching starts at WaitForPeer, runs through the Photon callbacks into
 * an exchange of player info, and is kept alive by heartbeat RPCs. If no peer answers in time, a
 * match starts against a generated opponent instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using Parse;

public class NetworkManager : MonoBehaviour {

	/// <summary>
	/// Seconds of peer silence allowed; WaitForPeer starts the receive timer at twice this, 12
	/// seconds.
	/// </summary>
	public const float AliveWaitTime = 6;

	public static NetworkManager Instance {
		get {
			if (instance == null) {
				instance = (NetworkManager) FindObjectOfType(typeof(NetworkManager));
			}
			return instance;
		}
	}

	private float remainingWaitTime = 0;
	private float aliveSendTime = 0;
	private float aliveReceiveTime = 0;

	public bool isWaitingPeer = false;
	private PhotonView photonView;

	/// <summary>
	/// Set from a Parse continuation and cleared by receivePacket; each flag pairs with the tag and
	/// result fields below it.
	/// </summary>
	private static bool isExistParseCloudCodeResult = false;

	private static bool isExistParseObjectResult = false;
	private static ParseCloudCodeTag parseCloudCodeTag;
	private static ParseObjectTag parseObjectTag;
	public static JSONObject jsonFromParse;
	public static ParseObject objectFromParse;

	/// <summary>
	/// Armed by sendPacket(ParseCloudCodeTag) and cleared once receivePacket handles the result.
	/// </summary>
	private bool isWaitingParseCloud;
	private float parseCloudRemainingTime;

	private static NetworkManager instance;

	void Start()
	{
		photonView = GetComponent<PhotonView>();
		PhotonNetwork.autoJoinLobby = false;
	}

	void Update()
	{
		// Matching timeout: if it runs out before _NotifyPlayerInfo clears isWaitingPeer, Photon
		// is dropped and a match starts with a random nickname and a score from 0 to
		// GameData.score + 9.
		if( Instance.isWaitingPeer ) {
			remainingWaitTime -= Time.deltaTime;
			if( remainingWaitTime <= 0 ) {
				Instance.isWaitingPeer = false;

				PhotonNetwork.Disconnect();

				Manager.stopAnimationLoading();

				MatchAnimation.startMatch(GlobalFunction.getRandomNickname(),
				                          UnityEngine.Random.Range(0, GameData.score + 10));
			}
		}

		// Heartbeat while a peer is in the room: one timer sends NotifyAlive, and the other, reset
		// by each incoming _NotifyAlive, disconnects the peer when it runs out.
		if( isPeerConnected ) {
			if( GlobalFunction.consumeTimeAndCheckZero(ref aliveSendTime) ) {
				NotifyAlive();
			}

			if( GlobalFunction.consumeTimeAndCheckZero(ref aliveReceiveTime) ) {
				PhotonNetwork.Disconnect();
				processPeerDisconnected();
			}
		}

		receivePacket();

		// A cloud call with no answer after 12 seconds shows the network error; callbackOK is
		// assigned after show because show resets it, so pressing OK quits the application.
		if( isWaitingParseCloud )
		{
			parseCloudRemainingTime -= Time.deltaTime;

            if ( parseCloudRemainingTime <= 0 )
			{
				isWaitingParseCloud = false;
				
				MessageBox.show(MultiLanguage.get("msg_networkError"));
				MessageBox.callbackOK = new MessageBox.CallbackFunction(GlobalFunction.quitApplication);
			}
		}
    }

	/// <summary>
	/// Fire and forget: no tag, no result handling and no timeout.
	/// </summary>
	public static void sendPacketAsync(string name, Dictionary<string, object> param = null) {
		ParseCloud.CallFunctionAsync<string>(name, param);
	}

    public static void sendPacket(ParseCloudCodeTag tag, Dictionary<string, object> param = null) {
		// While the loading animation runs, the call is dropped, so at most one tracked cloud call
		// is pending; a tag without a case sends an empty function name.
		if( Manager.isLoadAnimating() )
			return;

		// Only one tag is kept, and receivePacket reads jsonFromParse according to it.
		parseCloudCodeTag = tag;
		string functionName = string.Empty;

		switch( tag ) {
		case ParseCloudCodeTag.SetNickname:			functionName = "setNickname";				break;
		case ParseCloudCodeTag.GetGeneralInfo:		functionName = "getGeneralInfo";			break;
		case ParseCloudCodeTag.IncreaseScore:		functionName = "increaseScore";				break;
		case ParseCloudCodeTag.GetPlayerInfo:		functionName = "getPlayerInfo";				break;
		case ParseCloudCodeTag.SetPassword:			functionName = "setPassword";				break;
		case ParseCloudCodeTag.TryLogin:			functionName = "tryLogin";					break;
		}

		ParseCloud.CallFunctionAsync<string>(functionName, param).ContinueWith(t => {
			if (t.IsCanceled || t.IsFaulted) {
				// A failure rewrites the tag to Error, so receivePacket skips all parsing.
				parseCloudCodeTag = ParseCloudCodeTag.Error;
				isExistParseCloudCodeResult = true;
			} else {
				jsonFromParse = new JSONObject(t.Result);
				isExistParseCloudCodeResult = true;
			}
		});

		Manager.startAnimationLoading();
		
		Instance.isWaitingParseCloud = true;
		Instance.parseCloudRemainingTime = 12f;
    }

	/// <summary>
	/// Reads the first object of the tag's class, with no loading animation and no timeout.
	/// </summary>
	public static void sendPacket(ParseObjectTag tag) {
		parseObjectTag = tag;
		string className = string.Empty;

		switch( tag ) {
		case ParseObjectTag.GameInfo : className = "GameInfo"; break;
		}

		ParseQuery<ParseObject> query = ParseObject.GetQuery(className);
		query.FirstAsync().ContinueWith(t => {
			if (t.IsCanceled || t.IsFaulted) {
				parseObjectTag = ParseObjectTag.Error;
				isExistParseObjectResult = true;
			} else {
				objectFromParse = t.Result;
				isExistParseObjectResult = true;
			}
		});
	}

    private void receivePacket() {
		if( isExistParseCloudCodeResult ) {
			isExistParseCloudCodeResult = false;
			Manager.stopAnimationLoading();
			
			switch ( parseCloudCodeTag ) {
			case ParseCloudCodeTag.Error: {
				//에러발생
			}break;
			case ParseCloudCodeTag.SetNickname: {
				// Zero means no other player has this nickname, so it is accepted and stored.
				int sameNicknameCount = (int) jsonFromParse["sameNicknameCount"].n;
				if( sameNicknameCount == 0 ) {
					Manager.Instance.layerList[(int)Manager.LayerType.InputNickname].SetActive(false);
					string nickname = jsonFromParse["nickname"].str;
					SecurePlayerPrefs.SetString(GameConfig.PrefTag_Nickname, nickname);
					SecurePlayerPrefs.Save();

					GameLobby.refreshLeaderBoard();
				} else {
					MessageBox.show(MultiLanguage.get("msg_existSameNickname"));

				}
			}break;
			case ParseCloudCodeTag.GetGeneralInfo: {
				GameLobby.parseLeaderBoardData();
			} break;
			case ParseCloudCodeTag.IncreaseScore: {
				GameLobby.parseLeaderBoardData();
				SecurePlayerPrefs.SetInt(GameConfig.PrefTag_NeedIncreaseScore, 0);
				SecurePlayerPrefs.Save();
			} break;
			case ParseCloudCodeTag.GetPlayerInfo: {
				PlayerInfo.updateView();
			} break;
			case ParseCloudCodeTag.SetPassword: {
				MessageBox.show(MultiLanguage.get("msg_setPasswordSuccess"));
			} break;
			case ParseCloudCodeTag.TryLogin: {
				string errorMsg = jsonFromParse["errorMsg"].str;
				// An empty errorMsg means success; NicknameNotExist and PasswordNotExist get their
				// own messages, and any other code shows the password-mismatch message.
				if( errorMsg.Length == 0 ) {
					Manager.Instance.layerList[(int)Manager.LayerType.InputNickname].SetActive(false);
					string nickname = jsonFromParse["nickname"].str;
					int lastUnlockedStage = (int) jsonFromParse["lastUnlockedStage"].n;
					SecurePlayerPrefs.SetString(GameConfig.PrefTag_Nickname, nickname);
					SecurePlayerPrefs.SetInt(GameConfig.PrefTag_LastUnlockedStage, lastUnlockedStage);
					SecurePlayerPrefs.Save();

					GameLobby.refreshLeaderBoard();
				}
				else {
					if( errorMsg.Equals("NicknameNotExist") ) {
                        MessageBox.show(MultiLanguage.get("msg_login_NicknameNotExist"));
					} else if ( errorMsg.Equals("PasswordNotExist") ) {
						MessageBox.show(MultiLanguage.get("msg_login_PasswordNotExist"));
					} else {
						MessageBox.show(MultiLanguage.get("msg_login_PasswordNotMatch"));
					}
				}
			} break;
			}

			// Runs for every cloud result, including Error, and stops the 12-second timeout.
			Manager.checkAndShowMissionSuccessPopup();
			isWaitingParseCloud = false;
		}

		if( isExistParseObjectResult ) {
			isExistParseObjectResult = false;

			switch ( parseObjectTag ) {
			case ParseObjectTag.Error: {
				//에러발생
			}break;
			case ParseObjectTag.GameInfo: {
				//그룹전 기간 설정
				DateTime deadline = objectFromParse.Get<DateTime>("group_deadline");
				GameLobby.setLeaderBoardDeadline(deadline);

				ADManager.isShowUnityAD = objectFromParse.Get<bool>("isShowUnityAD");

				//SNS관련
				SNSHelper.posting_message = objectFromParse.Get<string>("sns_msg");
				SNSHelper.posting_url = objectFromParse.Get<string>("sns_url");

				//AI관련
				MoveData_ForAI.serverURL = objectFromParse.Get<string>("moveData_url");

				//마커 마켓접속 URL
				GlobalFunction.markerURL = objectFromParse.Get<string>("marker_android");

				//강제 업데이트 여부
				int forceVersion = objectFromParse.Get<int>("forceVersion_android");
				// A required version above GameConfig.AppVersion shows a message whose OK opens
				// the market; otherwise the "intro" placement is requested.
				if( forceVersion > GameConfig.AppVersion ) {
					MessageBox.show(MultiLanguage.get("msg_newVersion"));
					MessageBox.callbackOK = new MessageBox.CallbackFunction(GlobalFunction.goToMarketForUpdate);
				} else {
					FiveRocksUnity.FiveRocks.RequestPlacementContent("intro");
				}
			} break;
			}
		}
    }

	/// <summary>
	/// True whenever any other player is in the current room.
	/// </summary>
	public static bool isPeerConnected {
		get {
			return PhotonNetwork.otherPlayers.Length > 0;
		}
	}

	private void processPeerDisconnected() {
		Board.Instance.OnOtherPlayerDisconnected();
	}

	void OnConnectedToMaster() {
		Debug.Log("OnConnectedToMaster 1");

        // Every client joins the same fixed room name, limited to two players, so the first two
        // players to connect are paired.
        RoomOptions roomOptions = new RoomOptions() { maxPlayers = 2 };
		PhotonNetwork.JoinOrCreateRoom("no name", roomOptions, TypedLobby.Default);
    }
	
	void OnJoinedLobby() {}
	
    void OnPhotonJoinRoomFailed() {}
	
	void OnJoinedRoom() {
		Debug.Log("OnJoinedRoom 1");

		// The joining client sends its info at once, and the master sends its own from
		// OnPhotonPlayerConnected, so each side sends exactly once.
		if ( !PhotonNetwork.isMasterClient ) {
			NotifyPlayerInfo(Board.Instance.isTurnPlayer1);
		}
	}

	void OnPhotonPlayerConnected(PhotonPlayer player) {
		Debug.Log("OnPhotonPlayerConnected 1");

		//게임 서버가 대전 시작신호를 보냄
		NotifyPlayerInfo(Board.Instance.isTurnPlayer1);
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        Debug.Log("OnPhotonPlayerDisconnected 1");

		PhotonNetwork.Disconnect();
		processPeerDisconnected();
	}

	public static void WaitForPeer() {
		// The integer Range excludes its upper bound, so the wait is 6 or 7 seconds; the 12-second
		// receive timer gives the peer a double window for its first heartbeat.
		Instance.remainingWaitTime = UnityEngine.Random.Range(6, 8);
		Instance.isWaitingPeer = true;
		Instance.aliveSendTime = 0;
		Instance.aliveReceiveTime = AliveWaitTime * 2;
		
		Manager.startAnimationLoading();
		Manager.setAlphaLayerVisible(true);

		PhotonNetwork.ConnectUsingSettings(null);
	}

	public static void NotifyPlayerMove(MarkerLogic markerLogic, MarkerPosition position)
	{
		// Sends the local player's remaining time along with the move.
		Instance.photonView.RPC("_NotifyPlayerMove", PhotonTargets.Others,
                markerLogic.GetUID(), position.x, position.y, Board.Instance.timeRemainingPlayer1);
	}

	[PunRPC]
	private void _NotifyPlayerMove(int markerUID, int positionX, int positionY, float remainingTime)
	{
		// Mirrors the coordinates into the receiver's view, e.g. (0,0) becomes (2,3) and (2,1)
		// becomes (0,2).
		positionX = 2 - positionX;
		positionY = 3 - positionY;

        Player_Network.SetResultMove(markerUID, positionX, positionY);
        // The sender's own remaining time is the opponent's time on this side.
        Board.Instance.timeRemainingPlayer2 = remainingTime;
    }

	public static void NotifyAlive()
	{
		Instance.photonView.RPC("_NotifyAlive", PhotonTargets.Others);
	}
	
	[PunRPC]
	private void _NotifyAlive() {
		aliveReceiveTime = AliveWaitTime;
	}

	//	상대방에게 본인의 정보(닉네임, 점수)와 먼저 수를 둘지 여부(num)을 전달한 후 게임을 시작.
	public static void NotifyPlayerInfo(bool isTurnPlayer1) {
		string nickname = GameData.getNickname();
		int score = GameData.score;
		bool isTurnServer;
		// isTurnServer tells whether the master moves first; e.g. a master with isTurnPlayer1 true
		// sends true, and the other side then sets its isTurnPlayer1 to false.
		if( PhotonNetwork.isMasterClient ) {
			isTurnServer = isTurnPlayer1;
		} else {
			isTurnServer = !isTurnPlayer1;
		}

		Instance.photonView.RPC("_NotifyPlayerInfo", PhotonTargets.Others, nickname, score, isTurnServer);
	}

	//  상대방으로부터 본인 정보(닉네임, 점수)와 선/후정보(num)를 받고,
	//	이에 맞는 설정을 한 후 게임을 시작.
	[PunRPC]
	private void _NotifyPlayerInfo(string nickname, int score, bool isTurnServer) {
		// Only the non-master adopts the received order, so the master's setting decides who
		// starts.
		if( !PhotonNetwork.isMasterClient ) {
			Board.Instance.isTurnPlayer1 = !isTurnServer;
			Board.Instance.reverseMarkerUIDs();
        }

		Instance.isWaitingPeer = false;
		Manager.stopAnimationLoading();

		MatchAnimation.startMatch(nickname, score);
	}

	public static void NotifyGameOver() {
		// Sent only while a peer is in the room.
		if( PhotonNetwork.otherPlayers.Length > 0 )
			Instance.photonView.RPC("_NotifyGameOver", PhotonTargets.Others);
    }
	
	[PunRPC]
	private void _NotifyGameOver() {
        //서버에서 GameOver처리에 대한 내용을 서버가 받고 클라이언트에게 결과를 알려줄때 여기가 실행됨.
        //두 명다 대전을 종료하고 싶어 할때 서버에서 클라이언트의 결과들만 까 봤자 의미 없으므로 클라이언트에서 직접 처리하도록 해야 함.
        if( !PhotonNetwork.isMasterClient) {
            PhotonNetwork.Disconnect();
        }
    }

	public static void NotifyFlag() {
		if( PhotonNetwork.otherPlayers.Length > 0 )
			Instance.photonView.RPC("_NotifyFlag", PhotonTargets.Others);
	}
	
	[PunRPC]
	private void _NotifyFlag() {
		// The receiving side calls setFinalResult with true.
		Board.Instance.setFinalResult(true);
	}
}
