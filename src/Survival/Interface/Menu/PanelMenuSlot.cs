/*
 * Shows one save slot in the menu. On each enable it reads the slot's save time. If a save exists
 * it shows the time, the screenshot and an interactable button; otherwise it hides the line and
 * icon and shows the not-available text. Subclasses override ClickSlot and the other virtual
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Menu
{
	public class PanelMenuSlot : MonoBehaviour 
	{
		public int id;
		public GameObject panelLine;
		public Image iconSave;
		public Text textSaveTime;
		public Text textNotEnable;

		Button _thisBtn;
		string timeSave;

		void OnEnable()
		{
			timeSave = SaveLoad.GetSaveTimeSlot(id);

			if (timeSave != string.Empty)
			{
				SetSlot();
			}
			else
			{
				// HideSlot leaves the button's interactable state unchanged, so subclasses decide
				// it.
				HideSlot();
			}
		}

		public virtual void SetSlot()
		{
			SetBtn(true);
			SetLine(true);

			textNotEnable.enabled = false;
			textSaveTime.enabled = true;
			textSaveTime.text = timeSave;
			
			SetSprite(SaveLoad.LoadScreanShot(id));
		}

		public virtual void HideSlot()
		{
			SetLine(false);

			textNotEnable.enabled = true;
			textSaveTime.enabled = false;
			iconSave.enabled = false;
		}

		public virtual void SetSprite(Sprite sprite)
		{
			// A null screenshot hides the icon and leaves the previous sprite assigned.
			iconSave.enabled = sprite != null;
			
			if (sprite != null)
			{
				iconSave.sprite = sprite;
			}
		}

		public virtual void SetBtn(bool value)
		{
			if (_thisBtn == null)
			{
				_thisBtn = GetComponent<Button>();
			}
			
			if (_thisBtn != null)
			{
				_thisBtn.interactable = value;
			}
		}

		public virtual void SetLine(bool value)
		{
			if (panelLine != null)
			{
				panelLine.SetActive(value);
			}
		}

		public virtual void ClickSlot()
		{
		}       
	}
}
