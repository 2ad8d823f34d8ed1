/*
 * Maps Unity's Application.systemLanguage to an uppercase two-letter code. It reads the device
 * setting on every call and keeps no state. Unknown, and any language not listed, give EN.
 */
using System.Xml.Serialization;

using UnityEngine;

using System.Security.Cryptography;
using Survival.Building;

public class LanguageHelper
{
	public LanguageHelper ()
	{
	
	}
	
	public static string Get2LetterISOCodeFrobelnoFenLanguage() 
	{
		// A device set to German gives DE and one set to Russian gives RU. Hebrew and
		// Indonesian give IW and IN, not HE and ID, and SerboCroatian gives SH, so any table keyed
		// by this result must use those exact codes.
		switch (Application.systemLanguage) {
		case SystemLanguage.Afrikaans:
			return "AF";
		case SystemLanguage.Arabic:
			return "AR";
		case SystemLanguage.Basque:
			return "EU";
		case SystemLanguage.Belarusian:
			return "BY";
		case SystemLanguage.Bulgarian:
			return "BG";
		case SystemLanguage.Catalan:
			return "CA";
		case SystemLanguage.Chinese:
			return "ZH";
		case SystemLanguage.Czech:
			return "CS";
		case SystemLanguage.Danish:
			return "DA";
		case SystemLanguage.Dutch:
			return "NL";
		// English and the fallbacks share EN, so callers cannot tell a device set to English from
		// one set to an unlisted language.
		case SystemLanguage.English:
			return "EN";
		case SystemLanguage.Estonian:
			return "ET";
		case SystemLanguage.Faroese:
			return "FO";
		case SystemLanguage.Finnish:
			return "FI";
		case SystemLanguage.French:
			return "FR";
		case SystemLanguage.German:
			return "DE";
		case SystemLanguage.Greek:
			return "EL";
		case SystemLanguage.Hebrew:
			return "IW";
		case SystemLanguage.Hungarian:
			return "HU";
		case SystemLanguage.Icelandic:
			return "IS";
		case SystemLanguage.Indonesian:
			return "IN";
		case SystemLanguage.Italian:
			return "IT";
		case SystemLanguage.Japanese:
			return "JA";
		case SystemLanguage.Korean:
			return "KO";
		case SystemLanguage.Latvian:
			return "LV";
		case SystemLanguage.Lithuanian:
			return "LT";
		case SystemLanguage.Norwegian:
			return "NO";
		case SystemLanguage.Polish:
			return "PL";
		case SystemLanguage.Portuguese:
			return "PT";
		case SystemLanguage.Romanian:
			return "RO";
		case SystemLanguage.Russian:
			return "RU";
		case SystemLanguage.SerboCroatian:
			return "SH";
		case SystemLanguage.Slovak:
			return "SK";
		case SystemLanguage.Slovenian:
			return "SL";
		case SystemLanguage.Spanish:
			return "ES";
		case SystemLanguage.Swedish:
			return "SV";
		case SystemLanguage.Thai:
			return "TH";
		case SystemLanguage.Turkish:
			return "TR";
		case SystemLanguage.Ukrainian:
			return "UK";
		// Listed explicitly, yet it gives the same EN as the default branch.
		case SystemLanguage.Unknown:
			return "EN";
		case SystemLanguage.Vietnamese:
			return "VI";
		default:
			return "EN"; //international english
		}
	}
}
