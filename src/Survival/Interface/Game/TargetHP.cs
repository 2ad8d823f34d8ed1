/*
 * Shows the name and HP bar of the last attacked object for 3 s after each attack event, then
 * hides.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game
{
	public class TargetHP : MonoBehaviour 
	{
		public Slider sliderHP;
		public Text textName;

		private const float SHOW_TIME = 3;

		private void Show()
		{
			// Clears any pending Hide, so each new hit restarts the 3 s window.
			CancelInvoke();
			gameObject.SetActive(true);
		}

		private void Hide()
		{
			gameObject.SetActive(false);
		}

		private void Start()
		{
			// Registered before hiding; the listener stays while the object is inactive, so a
			// later attack can show it again.
			Events.instance.AddListener<EventAttackObject>(ActionAttackObject);
			//hide panel
			Hide();
		}

		private void OnDestroy()
		{
			Events.instance.RemoveListener<EventAttackObject>(ActionAttackObject);
		}


		private void ActionAttackObject(EventAttackObject res)
		{
			Show();
		
			SetText(res.name);
			SetSlider(res.curValue, res.maxValue);

			Invoke("Hide", SHOW_TIME);
		}

		private void SetSlider(float curValue, float maxValue)
		{
			// Example: 30 of 60 HP sets the slider to 0.5.
			sliderHP.value = curValue / maxValue;
		}

		private void SetText(string text)
		{
			textName.text = text;
		}
	}
}
