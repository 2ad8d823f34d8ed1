/*
 * Toggles a sliding menu: BtnClick flips isShow, plays the Open or Close animation and swaps the
 * button sprite. anim is fetched in Start, so Show and Hide need Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSliderMenu : MonoBehaviour {
	public Image imgBtn;
	public Sprite spriteOpen;
	public Sprite spriteClose;

	private Animator anim;
	private bool isShow;

	void Start () {
		anim = GetComponent<Animator> ();
	}

	public void Show () {
		isShow = true;
		anim.Play ("Open");
		imgBtn.sprite = spriteOpen;
	}

	public void Hide () {
		isShow = false;
		anim.Play ("Close");
		imgBtn.sprite = spriteClose;
	}

	public void BtnClick () {
		if(isShow) {
			Hide ();
		} else {
			Show ();
		}
	}
}
