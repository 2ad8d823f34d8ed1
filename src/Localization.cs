/*
 * The game's texts in the chosen language. Each language has a text file under Resources/lang,
 * named after the language, with one "key=text" pair a line (the text runs to the end of the line).
 * GetText gives the current language's text for a key, or the key itself when it has none.
 * SetLanguage switches the language (an empty or unknown name takes the device's), stores the
 * choice when asked, and raises EventSetLang so that the texts on screen follow.
 */
using System;
using System.Collections.Generic;
using Survival;
using UnityEngine;

public class Localization
{
	static Localization _instance;

	#region Property
	public static Localization instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Localization();
			}
			return _instance;
		}
	}

	public TypesLanguage Lang { get; private set; }
	#endregion

	const string langPath = "lang/";

	Dictionary<string, string> texts = new Dictionary<string, string>();

	Localization()
	{
		Load(DeviceLanguage());
	}

	public static string GetText(string key)
	{
		string text;
		if (key != null && instance.texts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	public void SetLanguage(string lang, bool save)
	{
		TypesLanguage language;
		if (!Enum.TryParse(lang, out language) || !Enum.IsDefined(typeof(TypesLanguage), lang))
		{
			language = DeviceLanguage();
		}
		Load(language);
		if (save)
		{
			MyGameManager.language = language.ToString();
		}
		Events.instance.Raise(new EventSetLang());
	}

	static TypesLanguage DeviceLanguage()
	{
		switch (LanguageHelper.Get2LetterISOCodeFrobelnoFenLanguage())
		{
			case "RU":
				return TypesLanguage.Russian;
			default:
				return TypesLanguage.English;
		}
	}

	void Load(TypesLanguage language)
	{
		Lang = language;
		texts.Clear();
		TextAsset asset = Resources.Load<TextAsset>(langPath + language);
		if (asset == null)
		{
			return;
		}
		foreach (string line in asset.text.Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split > 0)
			{
				texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r');
			}
		}
	}
}
