/*
 * Looks up localized strings in the textData CSV rows by their name column, choosing the korean or
 * english column by the current language.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiLanguage
{
	private static List<Dictionary<string, object>> data;
	
	public enum Language{
		Korean,
		English,
	}
	
	static Language language;

	public MultiLanguage ()
	{
	}

	/// <summary>
	/// Must run before get, which otherwise dereferences null data; an absent stored language reads
	/// as 0, which is Korean.
	/// </summary>
	public static void initialize(){
		data = CSVReader.Read("textData");
		language = (Language)SecurePlayerPrefs.GetInt(GameConfig.PrefTag_Language);
	}

	public static void setLanguage(Language lang){
		language = lang;
	}

	public static string get(string category)
	{
		int index = getIndexByCategory(category);
		if (index < 0) {
			return string.Empty;	
		}

		string result;
		switch (language) {
		case Language.Korean:
			result = (string)data[index]["korean"];
			break;
		case Language.English:
			result = (string)data[index]["english"];
			break;
		default:
			result = (string)data[index]["english"];
			break;
		}
		// Placeholders in the cell text become a newline and a comma.
		return result.Replace("__line__","\n").Replace("__comma__",",");
		
	}

	private static int getIndexByCategory(string category){
		for (int i = 0; i < data.Count; i++) {
			if((string)data[i]["name"] == category){
				return i;
			}
		}

		return -1;
	}
}
