/*
 * Plays the match start and end banners on a single animator and tracks whether one is running.
 * `startMatch` and `endMatch` set the flag and the text, then play their animation state. The
 * `OnAnimationEnd` handlers clear the flag and hide the alpha layer. The end handler also hands
 * the stage mode saved by `endMatch` back to `Manager`.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchAnimation : MonoBehaviour {
	public enum TextType
	{
		YouWin,
		YouLose,
		YouLoseWithTimeover,
		Disconnected,
	};
	private static MatchAnimation instance = null;
	public static MatchAnimation Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType(typeof(MatchAnimation)) as MatchAnimation;
			return instance;
		}
	}

	private Animator animator;
	public Text text;
	/// <summary>
	/// `Board.isGameFinished` reads this through `isPlaying`, so the board clock and input stay
	/// stopped during both banners.
	/// </summary>
	private bool isPlayingAnimation = false;
	private bool isStageMode;

	void Start () {
		animator = GetComponent<Animator>();
	}

	void OnAnimationEnd_MatchStart()
	{
		OnAnimationEnd();
		Manager.playSound(Manager.AudioClipTag.Play_background);
	}

	void OnAnimationEnd_MatchEnd()
	{
		OnAnimationEnd();
		Manager.onGameFinished(isStageMode);
	}

	void OnAnimationEnd()
	{
		isPlayingAnimation = false;
		Manager.setAlphaLayerVisible(false);
	}

	public static void startMatch(string nickname2, int score2)
	{
		Instance.isPlayingAnimation = true;
		// Format arguments are, in order: own nickname, own score, opponent nickname and opponent
		// score.
		Instance.text.text = string.Format(MultiLanguage.get("msg_matchStart"), GameData.getNickname(), GameData.score, nickname2, score2);
		Instance.animator.Play("MatchStart");
	}

	public static void endMatch(TextType textType, bool _isStageMode)
	{
		Instance.isStageMode = _isStageMode;
		// Sound stops before the end banner; background sound resumes only when the start banner
		// ends.
		Manager.stopSound();

		Instance.isPlayingAnimation = true;
		Instance.animator.Play("MatchEnd");
		switch (textType)
		{
		case TextType.YouWin:
			Instance.text.text = MultiLanguage.get("msg_youWin");
			break;
		case TextType.YouLose:
			Instance.text.text = MultiLanguage.get("msg_youLose");
			break;
		case TextType.YouLoseWithTimeover:
			Instance.text.text = MultiLanguage.get("msg_youLoseWithTimeover");
			break;
		case TextType.Disconnected:
			Instance.text.text = MultiLanguage.get("msg_gameDisconnected");
			break;
		}
	}

	public static bool isPlaying()
	{
		return Instance.isPlayingAnimation;
	}	
}
