/*
 * Wraps Unity PlayerPrefs so that keys are stored as MD5 hex digests and values as text encrypted
 * by DESEncryption with password. Numbers are written as their ToString text and parsed back, and
 * every getter treats a missing key as 0 or empty. Setters only change PlayerPrefs in memory; Save
 * flushes them unless isSaveDisable is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Linq;

public static class SecurePlayerPrefs{

	public static string password = "<password>";
	public static bool isSaveDisable = false;

	public static Dictionary<string, string> dictKey = new Dictionary<string, string>();

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString());
	}

	/// <summary>
	/// An absent key returns 0; a present one is decrypted and parsed with int.Parse.
	/// </summary>
	public static int GetInt(string key)
	{
		if(HasKey(key))
		{
			string value = GetString(key);
			return int.Parse(value);
		}

		return 0;
	}

	public static void SetFloat(string key, float value)
	{
		SetString(key, value.ToString());
	}
	
	public static float GetFloat(string key)
	{
		if(HasKey(key))
		{
			string value = GetString(key);
			return float.Parse(value);
		}
		return 0;
	}

	public static void SetString(string key, string value)
	{
		DESEncryption des = new DESEncryption();
		string convertKey = GenerateMD5(key);
		string convertValue = des.Encrypt(value, password);
		PlayerPrefs.SetString(convertKey, convertValue);
	}
	
	/// <summary>
	/// Hashes the key itself, then decrypts; a missing entry returns empty.
	/// </summary>
	public static string GetString(string key)
	{
		string convertKey = GenerateMD5(key);
		if(PlayerPrefs.HasKey(convertKey))
		{
			DESEncryption des = new DESEncryption();
			string value = PlayerPrefs.GetString(convertKey);
			string returnValue;
			des.TryDecrypt(value, password, out returnValue);
			return returnValue;
		}
		return string.Empty;
	}

	/// <summary>
	/// Re-encodes each listed tag: its value is decrypted with the old-version routine and written
	/// back through SetString, then everything is saved once at the end.
	/// </summary>
	public static void convert_old_version(){
		convert_old_version_sub(GameConfig.PrefTag_Nickname);
		convert_old_version_sub(GameConfig.PrefTag_Heart);
		convert_old_version_sub(GameConfig.PrefTag_WinningCount);
		convert_old_version_sub(GameConfig.PrefTag_NeedIncreaseScore);
		convert_old_version_sub(GameConfig.PrefTag_MissionTag);
		convert_old_version_sub(GameConfig.PrefTag_MissionMarker1);
		convert_old_version_sub(GameConfig.PrefTag_MissionMarker2);
		convert_old_version_sub(GameConfig.PrefTag_MissionCount);
		convert_old_version_sub(GameConfig.PrefTag_StraightLoseCount);
		convert_old_version_sub(GameConfig.PrefTag_Language);
		convert_old_version_sub(GameConfig.PrefTag_MissionUpdateTime);
		convert_old_version_sub(GameConfig.PrefTag_IsSNSPostingFinished);
		convert_old_version_sub(GameConfig.PrefTag_SoundOption);
		convert_old_version_sub(GameConfig.PrefTag_LastUnlockedStage);
		convert_old_version_sub(GameConfig.PrefTag_StraightWinCount);
		SecurePlayerPrefs.Save ();
	}

	public static void convert_old_version_sub(string key){
		string convertKey = GenerateMD5(key);
		if (PlayerPrefs.HasKey(convertKey))
		{
			DESEncryption des = new DESEncryption();
			string value = PlayerPrefs.GetString(convertKey);
			string returnValue = string.Empty;
			des.TryDecrypt_old_version_convert(value, password, out returnValue);
			SetString (key, returnValue);
		}
	}


	//속도를 개선하기 위해서 Save를 간단한 조건체크 후 적용함
	public static void Save(){
		// When isSaveDisable is true nothing is flushed, though values set earlier stay readable
		// from PlayerPrefs in memory.
		if (!isSaveDisable) {
			PlayerPrefs.Save ();	
		}
	}

	/// <summary>
	/// The default is used only when the key is absent; a stored empty value still returns its
	/// decrypted text.
	/// </summary>
	public static string GetString(string key,string defaultValue)
	{
		if(HasKey(key))
		{
			return GetString(key);
		}
		return defaultValue;	
	}	

	public static bool HasKey(string key)
	{
		string convertKey = GenerateMD5(key);		
		return PlayerPrefs.HasKey(convertKey);
	}

	/// <summary>
	/// Memoizes each key's digest in dictKey, so repeated lookups skip hashing; X2 formats each of
	/// the 16 hash bytes as two uppercase hex digits, giving 32 characters.
	/// </summary>
	public static string GenerateMD5(string text) {
		if (dictKey.ContainsKey (text)) {
			return dictKey [text];
		}
		MD5 md5 = MD5.Create();
		byte[] input = Encoding.UTF8.GetBytes(text);
		byte[] hash = md5.ComputeHash(input);
		
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("X2"));
		}

		string result = sb.ToString ();
		dictKey.Add (text, result);
		return result;
	}
}
