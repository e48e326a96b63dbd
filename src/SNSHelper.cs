/*
 * Wraps the social-profile library for login, logout, story posting and screenshot upload, using a
 * lazily created single instance. Initialize subscribes logging and UI handlers to the profile
 * events and then initializes the library, so it must run before the other calls. A finished login
 * immediately posts the default story, and a finished story update records the posting flag,
 * reports mission success, refreshes the lobby and tracks an event. Failed or cancelled logins and
 * social actions stop the loading animation. Each action first checks the login state, so calls
 * without a login do nothing.
 */
using Soomla;
using Soomla.Profile;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SNSHelper
{
    private static SNSHelper instance;


    public static string posting_message = "Simple but fun chess game. AnimalChess";
    public static string posting_url = "http://r.yoz.io/s4.c.c";

    /// <summary>
    /// Created on first call; there is no other way to construct one from outside.
    /// </summary>
    public static SNSHelper getInstance()
    {
        if (instance == null)
        {
            instance = new SNSHelper();
        }

        return instance;
    }

    public static Provider Facebook
    {
        get { return Provider.FACEBOOK; }
    }

    public static Provider Twitter
    {
        get { return Provider.TWITTER; }
    }

    public void Initialize()
    {
        // Each call to Initialize adds another set of these handlers, so it should run once.
        ProfileEvents.OnSoomlaProfileInitialized += () =>
        {
            Debug.Log("soomla init");
        };
        ProfileEvents.OnUserRatingEvent += () =>
        {
            Debug.Log("User opened rating page");
        };

        ProfileEvents.OnLoginStarted += (provider, arg1) =>
        {
            Debug.Log("OnLoginStarted");
        };
        ProfileEvents.OnLoginFailed += (provider, arg1, arg2) =>
         {
             Debug.Log("OnLoginFailed");

             Manager.stopAnimationLoading();
         };
        ProfileEvents.OnLoginCancelled += (provider, arg1) =>
        {
            Debug.Log("OnLoginCancelled");

            Manager.stopAnimationLoading();
        };

        // Posting follows straight after login, so a login begun by a sharing flow completes the
        // share without another tap.
        ProfileEvents.OnLoginFinished += (userProfile, payload) =>
        {
            Debug.Log("login finished for: " + userProfile.toJSONObject().ToString());

            SNSHelper.getInstance().UploadStory(userProfile.Provider);

        };
        ProfileEvents.OnLogoutFailed += (provider, arg1) =>
        {
            Debug.Log("OnLogoutFailed");
        };
        ProfileEvents.OnLogoutFinished += (provider) =>
        {
            Debug.Log("OnLogoutFinished");
        };

        ProfileEvents.OnSocialActionStarted += (provider, type, payload) =>
        {
            Debug.Log("OnSocialActionStarted");
        };
        ProfileEvents.OnSocialActionFinished += (provider, action, payload) =>
        {
            Debug.Log("OnSocialActionFinished");

            // Only story updates count; other finished social actions are logged and nothing else.
            if (action == SocialActionType.UPDATE_STORY)
            {
                Manager.stopAnimationLoading();

                // Saved before the mission success call so the posting state persists even if
                // later steps fail.
                SecurePlayerPrefs.SetInt(GameConfig.PrefTag_IsSNSPostingFinished, 1);
                SecurePlayerPrefs.Save();

                GameData.processMissionSuccess(true);
                GameLobby.updateUI(true);




                FiveRocksUnity.FiveRocks.TrackEvent("Lobby", "SNSPosting_Finished");
            }
        };
        ProfileEvents.OnSocialActionCancelled += (provider, action, payload) =>
        {
            Debug.Log("OnSocialActionCancelled");

            Manager.stopAnimationLoading();
        };
        ProfileEvents.OnSocialActionFailed += (provider, action, message, payload) =>
        {
            Debug.Log("OnSocialActionFailed, message : " + message);

            Manager.stopAnimationLoading();
        };

        SoomlaProfile.Initialize();

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
    }

    public bool IsLoggedIn(Provider provider)
    {
        return SoomlaProfile.IsLoggedIn(provider);
    }

    public void Login(Provider provider)
    {
        // Skipped when already logged in; no login event fires then, so no story is posted by this
        // path.
        if (!SoomlaProfile.IsLoggedIn(provider))
        {
            SoomlaProfile.Login(provider, string.Empty);
        }
    }

    public void Logout(Provider provider)
    {
        if (SoomlaProfile.IsLoggedIn(provider))
        {
            SoomlaProfile.Logout(provider);
        }
    }

    public void UploadStory(Provider provider)
    {
        UploadStory(provider, posting_message, "AnimalChess", string.Empty, string.Empty, posting_url, string.Empty);
    }

    public void UploadStory(Provider provider, string message, string name, string caption, string description, string link, string imageUrl)
    {
        // Without a login the story is dropped silently rather than triggering a login.
        if (SoomlaProfile.IsLoggedIn(provider))
        {
            SoomlaProfile.UpdateStory(provider, message, name, caption, description, link, imageUrl, string.Empty, null);
        }
    }

    public void UploadCurrentScreenShot(MonoBehaviour mb, Provider provider, string title, string message)
    {
        if (SoomlaProfile.IsLoggedIn(provider))
        {
            SoomlaProfile.UploadCurrentScreenShot(mb, provider, title, message);
        }
    }
}
