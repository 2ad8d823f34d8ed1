using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Offer
{
	/// <summary>
	/// The row of offer boxes in the offer window. UpdateOffers keeps one box per model, reusing
	/// the boxes it made before, cloning the inactive template for more and destroying the rest;
	/// ScrollTo glides the row to a box in real time, since the window stops game time.
	/// </summary>
	public class OfferScroll : MonoBehaviour
	{
		/// <summary>
		/// What a box shows; the offer window builds one per presented offer.
		/// </summary>
		public class OfferModel
		{
			public string Name;
			public string ImagePath;
			public bool Looked;
			public int Index;
			public bool Selected;
		}

		public ScrollRect scrollRect;
		public OfferBox boxTemplate;

		/// <summary>
		/// Filled by the boxes themselves: each adds itself in Start and leaves in OnDestroy.
		/// </summary>
		[HideInInspector]
		public List<OfferBox> OfferBoxesList = new List<OfferBox>();

		List<OfferBox> boxes = new List<OfferBox>();

		public void UpdateOffers(List<OfferModel> models)
		{
			for (int i = 0; i < models.Count; i++)
			{
				OfferBox box = i < boxes.Count ? boxes[i] : CreateBox();
				SetBox(box, models[i]);
			}

			while (boxes.Count > models.Count)
			{
				Destroy(boxes[boxes.Count - 1].gameObject);
				boxes.RemoveAt(boxes.Count - 1);
			}
		}

		/// <summary>
		/// The box's reactive values must exist before its Start subscribes to them.
		/// </summary>
		OfferBox CreateBox()
		{
			GameObject go = Instantiate(boxTemplate.gameObject, boxTemplate.transform.parent);
			OfferBox box = go.GetComponent<OfferBox>();

			box.Scroll = this;
			if (box.Looked == null)
				box.Looked = new BoolReactiveProperty();
			if (box.Selected == null)
				box.Selected = new BoolReactiveProperty();
			if (box.ImagePath == null)
				box.ImagePath = new StringReactiveProperty();

			boxes.Add(box);
			return box;
		}

		void SetBox(OfferBox box, OfferModel model)
		{
			box.Index = model.Index;
			box.Name = model.Name;
			box.ImagePath.Value = model.ImagePath;
			box.Looked.Value = model.Looked;
			box.Selected.Value = model.Selected;
			box.gameObject.SetActive(true);
		}

		/// <summary>
		/// Moves the row so that box index is in view after the given seconds; while the row is
		/// hidden it jumps there at once.
		/// </summary>
		public void ScrollTo(int index, float seconds)
		{
			float target = boxes.Count > 1 ? (float)index / (boxes.Count - 1) : 0f;

			StopAllCoroutines();
			if (!isActiveAndEnabled || seconds <= 0f)
			{
				scrollRect.horizontalNormalizedPosition = target;
				return;
			}
			StartCoroutine(Scroll(target, seconds));
		}

		IEnumerator Scroll(float target, float seconds)
		{
			float start = scrollRect.horizontalNormalizedPosition;
			float time = 0f;
			while (time < seconds)
			{
				yield return null;
				time += Time.unscaledDeltaTime;
				scrollRect.horizontalNormalizedPosition = Mathf.Lerp(start, target, time / seconds);
			}
		}
	}
}
