/*
 * Drives one inventory slot view: icon, count badge, durability bar, equipped marker and an
 * optional Button or Toggle. The count and the durability bar exclude each other, because
 * SetCount(int) hides durability and SetDurability(float, float) hides the count. Each setter
 * skips references that are not assigned, and the Button and Toggle are fetched from the object on
 * first use. HideIcon clears the slot back to empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface
{
	public class SlotTemplate : MonoBehaviour 
	{
		public Image imgIcon;
		public Image imgCount;
		public Text textCount;
		public Slider sliderDurability;
		public Image sliderDurabilityFill;
		public GameObject IsEqiped;
		public Button _thisBtn;
		public Toggle _thisToogle;

		public virtual void Show()
		{
			gameObject.SetActive(true);
		}

		public virtual void Hide()
		{
			gameObject.SetActive(false);
		}

		public void SetBtnInteractable(bool value)
		{
			// The this != null check uses Unity's overloaded equality, which is false on a
			// destroyed object, so no lookup runs after destruction.
			if (_thisBtn == null && this != null){
				_thisBtn = GetComponent<Button>();
			}
			if (_thisBtn != null){
				_thisBtn.interactable = value;
			}
		}
		

		public void SetToogleInteractable(bool value)
		{
			if (_thisToogle == null && this != null){
				_thisToogle = GetComponent<Toggle>();
			}
			if (_thisToogle != null){
				_thisToogle.interactable = value;
			}
		}
		public void SetToogleIsOn(bool value)
		{
			if (_thisToogle == null && this != null){
				_thisToogle = GetComponent<Toggle>();
			}
			if (_thisToogle != null){
				_thisToogle.isOn = value;
			}
		}

		public void SetIconEnable(bool value)
		{
			if (imgIcon != null){
				// White shows the icon normally, and gray dims it.
				imgIcon.color = value ? Color.white : Color.gray;
			}
		}

		public void SetSprite(Sprite spriteLoad)
		{
			// A null sprite leaves the icon and its visibility unchanged.
			if (spriteLoad && imgIcon != null)
			{
                if (imgIcon.sprite == null || imgIcon.sprite != spriteLoad)
                {
                    imgIcon.sprite = spriteLoad;
                }

                
                imgIcon.gameObject.SetActive(true);
			}
		}

		public void SetDurability(float curValue, float maxValue)
		{
			// These calls resolve to the bool overloads and only switch parts on or off.
			SetCount(false);
			SetDurability(true);

			// Example: 25 of 100 gives 0.25, a slider a quarter full and a fill color a quarter of
			// the way from red to green.
			float value = curValue / maxValue;

			if (sliderDurability != null){
				sliderDurability.value = value;
			}
			if (sliderDurabilityFill != null){
				sliderDurabilityFill.color = Color.Lerp(Color.red, Color.green, value);
			}
		}

		public void SetDurability(bool value)
		{
			if (sliderDurability)
			{
				sliderDurability.gameObject.SetActive(value);
			}
		}

		public void SetCount(int count)
		{
			SetDurability(false);
			SetCount(true);

			if (textCount != null)
			{
				textCount.text = count.ToString();
			}

		}

		public void SetCount(bool value)
		{
			if (imgCount != null){
				imgCount.gameObject.SetActive(value);
			}
		}

		public void SetIsEqiped(bool value)
		{
			if (IsEqiped != null)
			{
				IsEqiped.SetActive(value);
			}
		}

		/// <summary>
		/// Hides the icon, count, durability and equipped marker but keeps the sprite, which the
		/// next SetSprite replaces or shows again.
		/// </summary>
		public virtual void HideIcon()
		{
			if (imgIcon != null){
				imgIcon.gameObject.SetActive(false);
			}
			
			SetCount(false);
			SetDurability(false);
			SetIsEqiped(false);
		}
	}
}
