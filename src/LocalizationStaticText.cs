/*
 * Translates a UI Text at Start using its authored text as the key, and translates it again from
 * that saved key on each EventSetLang.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationStaticText : MonoBehaviour {
	private Text thisText;
	private string key = string.Empty;

	// Use this for initialization
	void Start () {
		thisText = GetComponent<Text>();
		// Read before overwriting, since afterwards the text holds the translation.
		key = thisText.text;
		thisText.text = Localization.GetText(key);
		Events.instance.AddListener<EventSetLang> (UpdateLang);
	}

	void OnDestroy()
	{
		Events.instance.RemoveListener<EventSetLang> (UpdateLang);
	}

	private void UpdateLang(EventSetLang res){
		thisText.text = Localization.GetText(key);
	}
}
