/*
 * Static helpers shared by the UI. They open the store link held in markerURL, fill the localized
 * labels of every UI layer, pick a random nickname from a built-in pool, count down a per-frame
 * timer and quit the app. setStaticTexts reads Manager.Instance.layerList and MultiLanguage, so it
 * must run after both exist; Manager.Start calls MultiLanguage.initialize first. markerURL is a
 * static field shared by both market methods, and it stays empty until something assigns it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GlobalFunction : MonoBehaviour {

	
	/// <summary>
	/// Read at call time by both goToMarket methods, so it must be assigned before either one runs.
	/// </summary>
	public static string markerURL = string.Empty;
	
	/// <summary>
	/// Pool used by getRandomNickname. Every slot is equally likely, so an entry that appears twice
	/// is picked twice as often as one that appears once. Entries are returned exactly as stored,
	/// including any trailing spaces.
	/// </summary>
	private static List<string> randomNicknames = new List<string>()
	{
		"Zigzag-Q"
		,"RiverStone"
		,"Moonpie7"
		,"Cloudberry"
		,"Tinfox"
		,"Quasar88"
		,"MapleRun"
		,"PixelOwl"
		,"Driftwood"
		,"Sunnyfork"
		,"Nova512"
		,"Hazelnut"
		,"Kite3"
		,"BX7QLM"
		,"Pebbly"
		,"ORBITRON"
		,"K.LUX"
		,"Windmill"
		,"dusty.ex"
		,"Marbleo"
		,"LANTERN9"
		,"CORVIDS"
		,"Saltwater"
		,"DJ Pickle"
		,"TOPAZIO"
		,"RTVolt"
		,"MY Apple&Pear"
		,"nowhere"
		,"bluemoth"
		,"SandDune"
		,"Neo-Fig"
		,"puzzlebee"
		,"TOM&RIO"
		,"Ray-ORCA"
		,"LUMO-ZIP"
		,"TRAVIA"
		,"muffin"
		,"kepler"
		,"greytail"
		,"ozzo"
		,"NEBULIS"
		,"ReeF"
		,"owlet9981"
		,"zappy"
		,"quimbo"

		,"은하수고래"
		,"초록우산"
		,"소금빵러버"
		,"달빛자전거"
		,"구름방앗간"
		,"파란양말"
		,"호두까기"
		,"종이배/물결"
		,"솔방울솔방울"
		,"별똥별수집가"
		,"이름짓기힘들어"
		,"느린나무늘보"
		,"미스터펭귄"
		,"밤하늘산책"
		,"모래성/파도"
		,"감귤농장"
		,"새벽-버스"
		,"연필깎이/공책"
		,"물방울&정원"
		,"보리(차한잔)"
		,"해&달&별"
		,"사과배포도귤"
		,"고양이집사"
		,"노란풍선/바람"
		,"찹쌀떡짱짱"
		,"토끼야 안녕"
		,"수박씨부부"
		,"반딧불_여름"
		,"모카라떼한잔"
		,"우산장수"
		,"해바라기씨"
		,"책갈피수집"
		,"뚝딱맨(ZZ)"
		,"민트초코"
		,"바람개비"
		,"겨울숲의여우"
		,"ㅣ둥근안경ㅣ"
		,"살인의추석 "
		,"오드리햇반 "
		,"오드리될뻔 "
		,"피부암통키 "
		,"하마삼킨아유미 "
		,"크리스티나아기를내놔 "
		,"니콜키크드만 "
		,"글루미가먼데이 "
		,"오즈의맙소사 "
		,"넌강동희였어 "
		,"F킬라들의수다 "
		,"다이야본드 "
		,"빨간망또라이 "
		,"박살공주 "
		,"백마탄환자 "
		,"생각하는 오뎅 "
		,"글래머에디터 "
		,"중년탐정김전일 "
		,"빨간망또차자 "
		,"무즙파워레인져 "
		,"결론은미친짓이다 "
		,"투다리스머프 "
		,"카드값줘체리 "
		,"낭랑씨방세 "
		,"페니스의왕자 "
		,"폭행몬스터 "
		,"체험살해현장 "
		,"이웃집또터러 "
		,"마스크오브조루 "
		,"황홀해서새벽까지 "
		,"농약먹구쿠우 "
		,"곰탕재료푸우 "
		,"아줌마가대왕 "
		,"해적디스크뷁되??"
		,"미선입아파서불가능 "
		,"뱃살공주 "
		,"축구왕숏다리 "
		,"바람과함께살빠지다 "
		,"니이모를 찾아서 "
		,"7옥타브 고양이 "
		,"식후세번양아치짓 "
		,"센과 치히로의 생사불명 "
		,"농약먹고 쿠우 "
		,"화투캡터용녀 "
		,"운도형밴드 "
		,"흔들린 우동 "
		,"닭큐멘터리 "
		,"오사마빈모뎀 "
		,"쾌걸조루 "
		,"양들의메밀묵 "
		,"폭행몬스터 "
		,"이웃집또터러 "
		,"레오나르도 빚갚으리오 "
		,"왕자탄백마 "
		,"엎드려벌쳐 "
		,"생갈치1호의 행방불명 "
		,"대추나무 사람걸렸네 "
		,"노스트라단무지 "
		,"짱구는목말러 "
		,"짱구는옷말려 "
		,"또라이몽 "
		,"요새피나 "
		,"뱃살공주 "
		,"칼있으마 "
		,"순데렐라 "
		,"피구왕한무 "
		,"소년탐정 김정일 "
		,"명란젓코난 "
		,"통키왕 피구 "
		,"바람의점심 "
		,"선녀와도박꾼 "
		,"대기업회장딸 "
		,"난리부르스 "
		,"도발적인궁뎅이 "
		,"유치원일진 "
		,"염소야풀먹자 "
		,"오나의예수님 "
		,"천공의섬라이타 "
		, "각그랜져 "
		, "뉴그랜다이져XG "
		, "슈퍼그랜져 "
		, "슈퍼그냥죠 "
		, "슈퍼말이오? "
		, "엔돌핀소녀 "
		,"니꽁칼라똥 "
		,"오즈의맙소사 "
		,"강철팬티 "
		,"신밧드의보험 "
		,"니똥쌈싸먹어 "
		,"빨간망또라이 "
		,"젤바른스님 "
		,"무스바른스님 "
		,"콘프로토스 "
		,"수탉크래프트 "
		,"스님백원만 "
		,"뉘집자슥 "
		,"오드리될뻔 "
		,"제임스딱풀 "
		,"글래머에디터 "
		,"ZOTTO "
		,"트렌스펜더 "
		,"초록불고기 "
		,"노년탐정김전일 "
		,"태조샷건 "
		,"크리스티나 아기를왜나 "
		,"신밧드의보험 "
		,"젤바른스님 "
		,"킬리만자로의 표절 "
		,"내돈으로 빚가프리오 "
		,"안토니오 반닮아쓰 "
		,"니콜라스 반만되라 "
		,"둥근해가 똥삽니다 "
		
		,"KIN 사이다 "
		,"아침마담 "
		,"국수먹다가코에서나왔다네 "
		,"베르사유가시 "
		,"변비=괄약근파열 "
		,"문지방에발가락부딪힌느낌 "
		,"여름암내 "
		,"발광머리 앤 "
		,"머리아파 캐리 "
		,"니똥칼라샤프심 "
		,"전사소녀 네티 "
		,"닥쳐 슬럼프 "
		,"생리추카해 지성 "
		,"브루스 힐리스 "
		,"똥과젤리 "
		,"엄마곗돈 "
		,"맨날기어솔리드 "
		,"왕자지껄 "
		,"존트럭에불타(존트레볼타) "
		,"여자라서 햄볶아요"
		,"니코 크드만] "
		,"대추나무 사람걸렸네 "
		,"코 난도질"
	};
	
	
	/// <summary>
	/// Turns on the Canvas of the first MessageBox found in the scene before leaving for the store.
	/// If no MessageBox exists, the cast result is null and the Canvas lookup throws before the URL
	/// opens.
	/// </summary>
	public static void goToMarketForUpdate()
	{
		((MessageBox)FindObjectOfType(typeof(MessageBox))).GetComponent<Canvas>().enabled = true;
		
		Application.OpenURL(markerURL);
	}
	/// <summary>
	/// Manager.onClickMissionSuccessOK assigns this as the OK callback of its YesNo review prompt.
	/// </summary>
	public static void goToMarketForReview()
	{
		Application.OpenURL(markerURL);
	}
	
	/// <summary>
	/// GameObject.Find only returns active objects, so a label inside a hidden layer could not be
	/// found. Every layer is activated first, the labels are filled, and then each layer gets back
	/// its earlier state.
	/// </summary>
	public static void setStaticTexts()
	{
		// 비활성화된 상태라 텍스트 갱신이 안되서 시도
		List<bool> listEnabled = new List<bool>();
		foreach (var item in Manager.Instance.layerList)
		{
			// Recorded before activating, so listEnabled[i] holds the earlier state of
			// layerList[i].
			listEnabled.Add( item.activeSelf );
			item.SetActive(true);
		}
		
		// Each lookup needs an object with exactly this name in an active hierarchy; if the name
		// is missing, GetComponent is called on null and throws, which also skips the restore loop
		// below.
		GameObject.Find("Text_BoardTitle").GetComponent<Text>().text = MultiLanguage.get("board_title");
		GameObject.Find("Text_MissionTitle").GetComponent<Text>().text = MultiLanguage.get("mission_title");
		GameObject.Find("Text_MissionMiddle").GetComponent<Text>().text = MultiLanguage.get("mission_middle");
		
		// 튜토리얼
		GameObject.Find("Text_Tutorial1").GetComponent<Text>().text = MultiLanguage.get("tutorial_1");
		GameObject.Find("Text_Tutorial2").GetComponent<Text>().text = MultiLanguage.get("tutorial_2");
		GameObject.Find("Text_Tutorial3").GetComponent<Text>().text = MultiLanguage.get("tutorial_3");
		GameObject.Find("Text_Tutorial4").GetComponent<Text>().text = MultiLanguage.get("tutorial_4");
		GameObject.Find("Text_Tutorial5").GetComponent<Text>().text = MultiLanguage.get("tutorial_5");
		
		// 설정
		GameObject.Find("Text_settingsLanguage").GetComponent<Text>().text = MultiLanguage.get("settings_language");
		
		GameObject.Find("Text_settingsSound").GetComponent<Text>().text = MultiLanguage.get("settings_sound");
		GameObject.Find("Text_settingsSoundOff").GetComponent<Text>().text = MultiLanguage.get("settings_soundOff");
		GameObject.Find("Text_settingsSoundEffectOnly").GetComponent<Text>().text = MultiLanguage.get("settings_soundEffectOnly");
		GameObject.Find("Text_settingsSoundOn").GetComponent<Text>().text = MultiLanguage.get("settings_soundOn");
		
		GameObject.Find("Text_BoardRank").GetComponent<Text>().text = MultiLanguage.get("board_rank");
		GameObject.Find("Text_BoardNickname").GetComponent<Text>().text = MultiLanguage.get("board_nickname");
		GameObject.Find("Text_BoardScore").GetComponent<Text>().text = MultiLanguage.get("board_score");
		
		
		GameObject.Find("Text_BoardGibo").GetComponent<Text>().text = MultiLanguage.get("board_gibo");
		GameObject.Find("Text_giboPrev").GetComponent<Text>().text = MultiLanguage.get("gibo_prev");
		GameObject.Find("Text_giboNext").GetComponent<Text>().text = MultiLanguage.get("gibo_next");
		
		GameObject.Find("Text_OnlineMatch").GetComponent<Text>().text = MultiLanguage.get("btn_onlineMatch");
		GameObject.Find("Text_StageMode").GetComponent<Text>().text = MultiLanguage.get("btn_stageMode");
		
		GameObject.Find("Text_PlayerInfo_TotalWin").GetComponent<Text>().text = MultiLanguage.get("playerInfo_totalWin");
		GameObject.Find("Text_PlayerInfo_BestScore").GetComponent<Text>().text = MultiLanguage.get("playerInfo_bestScore");
		GameObject.Find("Text_PlayerInfo_RecentResult").GetComponent<Text>().text = MultiLanguage.get("playerInfo_recentResultTitle");
		
		GameObject.Find("Text_PlayerInfoTop10").GetComponent<Text>().text = MultiLanguage.get("playerInfo_top10");
		GameObject.Find("Text_PlayerInfo_BestStraightWins").GetComponent<Text>().text = MultiLanguage.get("playerInfo_bestStraightWins");
		GameObject.Find("Text_PlayerInfo_CurrentStraightWins").GetComponent<Text>().text = MultiLanguage.get("playerInfo_currentStraightWins");
		
		GameObject.Find("Text_explainNewPassword").GetComponent<Text>().text = MultiLanguage.get("settings_explainNewPassword");
		GameObject.Find("Text_newPassword").GetComponent<Text>().text = MultiLanguage.get("btn_newPassword");

		
		// 다시 원상태로 해줌
		int index = 0;
		// Restores states by position, which relies on layerList keeping the same count and order
		// as in the first loop.
		foreach (var item in Manager.Instance.layerList)
		{
			item.SetActive(listEnabled[index]);
			index ++;
		}
	}

	public static string getRandomNickname()
	{
		// The int overload of Random.Range excludes its maximum, so the index runs from 0 to Count
		// - 1. With an empty pool it would return 0 and the indexing would throw.
		int index = Random.Range (0, randomNicknames.Count );

		return randomNicknames[index];
	}
	
	/// <summary>
	/// 시간을 소모하면서, 0에 도달했는지 체크한다.
	/// </summary>
	public static bool consumeTimeAndCheckZero(ref float time)
	{
		// Clamps at zero instead of going negative. For example, time 0.01 with a deltaTime of
		// 0.016 becomes 0 and returns true. Later calls keep it at 0 and keep returning true. The
		// caller's variable is updated through ref.
		time = Mathf.Max( time - Time.deltaTime, 0 );
		return (time == 0);
	}
	
	/// <summary>
	/// 앱 즉시 종료.
	/// </summary>
	public static void quitApplication()
	{
		// Unity ignores Application.Quit in the editor, so this only takes effect in a built
		// player.
		Application.Quit();
	}
}
