/*
 * Shows one shared modal message with either a single OK button or an OK/Cancel pair, found lazily
 * in the scene and cached in a static field. show resets both static callbacks to an empty method,
 * so a caller that needs an action must assign callbackOK or callbackCancel after calling show.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour {

	public enum Type { OK = 0, YesNo, };
	public delegate void CallbackFunction();

	public GameObject button1_OK, button2_OK, button2_Cancel;
	public static CallbackFunction callbackOK = null;
	public static CallbackFunction callbackCancel;

	static MessageBox instance;
	
	static MessageBox Instance {
		get {
			if (instance == null) {
				instance = (MessageBox)FindObjectOfType(typeof(MessageBox));
			}
			return instance;
		}
	}

	public void start () {
	
	}

	public static void show(string msg, Type type = Type.OK) {
		Instance.GetComponent<Canvas>().enabled = true;
		GameObject.Find("MessageBoxText").GetComponent<Text>().text = msg;

		if( type == Type.OK ) {
			Instance.button1_OK.SetActive(true);
			Instance.button2_OK.SetActive(false);
			Instance.button2_Cancel.SetActive(false);
		} else if( type == Type.YesNo ) {
			Instance.button1_OK.SetActive(false);
			Instance.button2_OK.SetActive(true);
			Instance.button2_Cancel.SetActive(true);
		}

		callbackOK = new CallbackFunction(defaultCallback);
		callbackCancel = new CallbackFunction(defaultCallback);
	}

	/// <summary>
	/// The canvas is hidden before the callback runs, so a callback may call show again and leave
	/// the box visible.
	/// </summary>
	public void onClickOK() {
		Instance.GetComponent<Canvas>().enabled = false;
        callbackOK();
	}

	public void onClickCancel() {
		Instance.GetComponent<Canvas>().enabled = false;

		callbackCancel();
	}

	public static void defaultCallback() {}
}
