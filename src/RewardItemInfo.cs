/*
 * Shows icon, name, description and count for a reward given by name. Show looks the name up first
 * as an item template and then as a Currency enum name. Each lookup fills a RewardItemInfoData,
 * which SetInfo copies into whichever UI fields are assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RewardItemInfo : MonoBehaviour {
	
	public Image imgIcon;
	public Text textItemName;
	public Text textItemDescr;
	public Text textItemCount;

	public void Show(string itemName, int itemCount){
		RewardItemInfoData itemData;
		bool isItem = IsItem (itemName, out itemData);

		// Currency is tried only when no item template matches; if neither matches, an error is
		// logged and the panel's visibility is left as it was.
		if(!isItem){
			bool isCurrency = IsCurrency (itemName, out itemData);
			if (!isCurrency) {
				Debug.LogError (string.Format ("{0} is not Item, NPC, Currency", itemName));
				return;
			}
		}

		SetInfo (itemData, itemCount);
		gameObject.SetActive (true);
	}

	public void Hide(){
		gameObject.SetActive (false);
	}

	public bool IsItem(string itemName, out RewardItemInfoData info){
		info = new RewardItemInfoData ();

		ItemTemplate item = ParseObjects.instance.items.GetTemplate (itemName);

		if (item == null) {
			return false;
		}

		info.name = item.GetNameLocalization ();
		info.description = item.GetDescriptionLocalization ();
		info.icon = item.GetIcon ();

		return true;
	}

	public bool IsCurrency(string itemName, out RewardItemInfoData info){
		info = new RewardItemInfoData ();
		// IsDefined with a string matches enum names exactly, case included, so numeric text such
		// as "1" is rejected before Enum.Parse could accept it.
		if (string.IsNullOrEmpty (itemName) || !Enum.IsDefined (typeof(Currency), itemName)) {
			return false;
		}
		Currency currency = (Currency)Enum.Parse(typeof(Currency), itemName);
		if (!Enum.IsDefined (typeof(Currency), currency)) {
			return false;
		} else {
			info.name = Balance.GetNameLocalization (currency);
			info.description = Balance.GetDescriptionLocalization (currency);
			info.icon = MyLoad.GetIcon (currency);

			return true;
		}
	}

	void SetInfo(RewardItemInfoData info, int count){
		// Each field is checked through Unity's object truth test, so a prefab may leave any of
		// them unassigned.
		if (textItemCount) {
			textItemCount.text = count.ToString ();
		}

		if (textItemName) {
			textItemName.text = info.name;
		}

		if (textItemDescr) {
			textItemDescr.text = info.description;
		}

		if (imgIcon) {
			imgIcon.sprite = info.icon;
		}
	}

	public class RewardItemInfoData{
		public string name;
		public string description;
		public Sprite icon;
	}
}
