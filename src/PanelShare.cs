/*
 * Shows a panel with the player's day count while the game is paused, and sends share text or a
 * screenshot to the Android share sheet. Init subscribes ShowShareListener to EventShowShare, and
 * OnDestroy removes that listener. Show pauses the game, stores the day count and fills the text.
 * Buttonshare ends through CloseWindow, which unpauses and hides the panel. Buttonshare reuses the
 * day count that Show stored, so Show must run first for the post to carry the current value. The
 * screenshot route runs through the save manager's coroutine, which calls ShareScreenShot with the
 * captured texture.
 */
using UnityEngine;
using Survival;
using UnityEngine.UI;

public class PanelShare : MonoBehaviour
{
    public SaveManager saveManager;
    public Text Main;
    private ushort DaysCount;

    public Texture2D shareTexture;

    public string GameName;
    public string GameUrl;
	
    public void Init() {
		Events.instance.AddListener<EventShowShare>(ShowShareListener);
	}
	
	void OnDestroy(){
		Events.instance.RemoveListener<EventShowShare>(ShowShareListener);
	}
	
	void ShowShareListener(EventShowShare res){
		Show();
	}

    public void Show()
    {
        MApplication.instance.pause = true;
        // Kept in DaysCount so Buttonshare can format the same number later without reading the
        // player again.
        DaysCount = (ushort)MyPlayer.instance.daysCount;
        Main.text = string.Format(Localization.GetText("#ShareMainText"), DaysCount);
        gameObject.SetActive(true);
    }

    public void Buttonshare()
    {
        // combine share data
        MyAppodeal.SetShow(true);
        string share_subject = Localization.GetText("#Share");
        string share_text = string.Format(Localization.GetText("#SharePostText"), DaysCount, GameName);
        share_text += "\n" + GameUrl;

        // The overload depends on whether a texture is assigned in the inspector; both overloads
        // get the same subject and text.
        if (shareTexture == null)
        {
            AndroidSocialGate.StartShareIntent(share_subject, share_text, string.Empty);
        } else
        {
            AndroidSocialGate.StartShareIntent(share_subject, share_text, shareTexture, string.Empty);
        }
        // Unpauses the game that Show paused and hides the panel.
        CloseWindow();
    }

    public void CloseWindow()
    {
        MApplication.instance.pause = false;
        gameObject.SetActive(false);
    }

    #region Screen shot share

    public void StartShareScreenShot()
    {
        // The coroutine is started on the save manager, so it runs on that object rather than on
        // this panel; ShareScreenShot is the callback that receives the captured texture.
        saveManager.StartCoroutine(saveManager.TakeScreanShot(ShareScreenShot, 1));
    }

    /// <summary>
    /// Unlike Buttonshare, this neither closes the panel nor touches the pause flag, and its text
    /// carries no day count.
    /// </summary>
    public void ShareScreenShot(Texture2D tex)
    {

        string share_subject = Localization.GetText("#Share");
        string share_text = Localization.GetText("#ShareScreenShot");
        share_text += "\n" + GameUrl;

        if (tex == null)
        {
            AndroidSocialGate.StartShareIntent(share_subject, share_text, string.Empty);
        } else
        {
            AndroidSocialGate.StartShareIntent(share_subject, share_text, tex, string.Empty);
        }
    }

    #endregion

    private void OnShareIntentListener(bool result, string appName)
    {
        Debug.Log(result + " " + appName);
    }
}
