// Stand-in for the Soomla Profile sign-in and social service: Login signs the provider in and
// UpdateStory reports the story as posted; nothing leaves this machine.
using System;
using System.Collections.Generic;

namespace Soomla
{
	public class Reward { }
}

namespace Soomla.Profile
{
	public enum Provider { FACEBOOK, TWITTER }

	public enum SocialActionType { UPDATE_STORY }

	public class UserProfile
	{
		public Provider Provider;
		public UserProfile(Provider provider) { Provider = provider; }

		public JSONObject toJSONObject()
		{
			var json = new JSONObject();
			json.AddField("provider", Provider.ToString());
			return json;
		}
	}

	public static class ProfileEvents
	{
		public static Action OnSoomlaProfileInitialized;
		public static Action OnUserRatingEvent;
		public static Action<Provider, string> OnLoginStarted;
		public static Action<Provider, string, string> OnLoginFailed;
		public static Action<Provider, string> OnLoginCancelled;
		public static Action<UserProfile, string> OnLoginFinished;
		public static Action<Provider, string> OnLogoutFailed;
		public static Action<Provider> OnLogoutFinished;
		public static Action<Provider, SocialActionType, string> OnSocialActionStarted;
		public static Action<Provider, SocialActionType, string> OnSocialActionFinished;
		public static Action<Provider, SocialActionType, string> OnSocialActionCancelled;
		public static Action<Provider, SocialActionType, string, string> OnSocialActionFailed;
	}

	public static class SoomlaProfile
	{
		private static HashSet<Provider> loggedIn = new HashSet<Provider>();

		public static void Initialize()
		{
			if (ProfileEvents.OnSoomlaProfileInitialized != null) ProfileEvents.OnSoomlaProfileInitialized();
		}

		public static bool IsLoggedIn(Provider provider) { return loggedIn.Contains(provider); }

		public static void Login(Provider provider, string payload)
		{
			if (ProfileEvents.OnLoginStarted != null) ProfileEvents.OnLoginStarted(provider, payload);
			loggedIn.Add(provider);
			if (ProfileEvents.OnLoginFinished != null) ProfileEvents.OnLoginFinished(new UserProfile(provider), payload);
		}

		public static void Logout(Provider provider)
		{
			loggedIn.Remove(provider);
			if (ProfileEvents.OnLogoutFinished != null) ProfileEvents.OnLogoutFinished(provider);
		}

		public static void UpdateStory(Provider provider, string message, string name, string caption, string description,
			string link, string pictureUrl, string payload, Reward reward)
		{
			if (ProfileEvents.OnSocialActionStarted != null) ProfileEvents.OnSocialActionStarted(provider, SocialActionType.UPDATE_STORY, payload);
			if (ProfileEvents.OnSocialActionFinished != null) ProfileEvents.OnSocialActionFinished(provider, SocialActionType.UPDATE_STORY, payload);
		}

		public static void UploadCurrentScreenShot(UnityEngine.MonoBehaviour mb, Provider provider, string title, string message) { }

		/// <summary>Signs every provider out and drops the handlers of an earlier scene.</summary>
		public static void Clear()
		{
			loggedIn.Clear();
			foreach (var field in typeof(ProfileEvents).GetFields()) field.SetValue(null, null);
		}
	}
}
