using UnityEngine;

public class ChangeScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}



    /// <summary>
    /// The text is URL-escaped so that spaces and "&amp;" cannot break the query string.
    /// </summary>
    public void snsPostTweet(string textToDisplay)
    {
        Application.OpenURL(
            "http://twitter.com/intent/tweet"
            + "?text="
            + WWW.EscapeURL(textToDisplay)
            + "&lang="
            + WWW.EscapeURL("en"));
    }
}
