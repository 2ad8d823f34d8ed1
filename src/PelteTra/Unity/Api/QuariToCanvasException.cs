/*
 * Toggles the error panel; Close hides the whole parent canvas, including this panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelteTra.Unity.Api {
	public class QuariToCanvasException : MonoBehaviour {
		public QuariToCanvas parentCanvas;

		public void Show(QuariToExceptionType type) {
			gameObject.SetActive (true);
		}

		public void Hide() {
			gameObject.SetActive (false);
		}

		public void Close() {
			parentCanvas.Hide ();
		}
	}
}
