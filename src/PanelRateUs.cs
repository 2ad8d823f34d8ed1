/*
 * A five-star rating dialog that an EventShowRateUs event opens only while MyGameManager.rateUs is
 * -1. The player lights stars, and confirming stores and reports the rating. A count below 3 shows
 * ThanksPanel; a higher count hides the dialog, sets the "Rated" preference and opens the store
 * review page. Init must be called to subscribe, and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelRateUs : MonoBehaviour {
    public string[] starsDescription;
    public GameObject[] stars;
    public GameObject ThanksPanel;
    public Button RateButton;

    private int count;
    public Text StarsDescription;

    public void Init () {
        Events.instance.AddListener<EventShowRateUs> (ShowRateUsListener);
    }

    void OnDestroy () {
        Events.instance.RemoveListener<EventShowRateUs> (ShowRateUsListener);
    }

    private void ShowRateUsListener (EventShowRateUs arg) {
        if (MyGameManager.rateUs != -1)
            return;
        ShowPanel ();
    }

    public void ShowPanel () {
        gameObject.SetActive (true);
        // Resetting count and disabling RateButton means nothing can be submitted until
        // StarButtonClick picks a rating; the loop needs at least five entries in stars.
        count = 0;
        for (int i = 0; i < 5; i++)
            stars [i].SetActive (false);
        StarsDescription.text = "";
        RateButton.interactable = false;
    }

    public void HidePanel () {
        gameObject.SetActive (false);
    }

    /// <summary>
    /// star is zero-based, so star 2 lights stars 0 to 2, three stars.
    /// </summary>
    public void StarButtonClick (int star) {
        count = star;
        for (int i = 0; i < 5; i++)
            stars [i].SetActive (i <= count);
        // starsDescription needs a localization key for each index from 0 to 4.
        StarsDescription.text = Localization.GetText (starsDescription [count]);
        RateButton.interactable = true;
    }

    public void RateButtonClick () {
        // Storing count makes rateUs differ from -1, so later EventShowRateUs events no longer
        // open the panel.
        MyGameManager.rateUs = count;
        Analytics.RateUs (count);
        // count 2 (three stars) shows ThanksPanel, while count 3 (four stars) opens the store.
        if (count < 3) {
            ThanksPanel.SetActive (true);
        } else {
            GoToMarket ();
        }
    }

    public void ThanksButtonClick () {
        ThanksPanel.SetActive (false);
        HidePanel ();
    }

    private void GoToMarket () {
        HidePanel ();
        PlayerPrefsX.SetBool ("Rated", true);
        MyOpenURL.OpenUrlReview ();
    }
}
