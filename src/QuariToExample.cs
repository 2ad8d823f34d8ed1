/*
 * Demonstrates the banner API from a component: each public method starts a load, a show, or both,
 * and chains callbacks onto the returned object that only write to the Unity log.
 */
using UnityEngine;
using UnityEngine.UI;
using PelteTra.Unity.Api;

public class QuariToExample : MonoBehaviour
{
    public void LoadAds()
    {
        QuariTo.Load()
            .OnLoad(onBannerLoad);
    }

    public void ShowAds()
    {
        QuariTo.Show()
            .OnShow(onBannerShown)
            .OnClick(onBannerClicked)
            .OnClose(onBannerClosed);
    }

    public void LoadAndShowAds()
    {
        QuariTo.LoadAndShowAds()
            .OnShow(onBannerShown)
            .OnClick(onBannerClicked)
            .OnClose(onBannerClosed);
    }

    /// <summary>
    /// Load and show callbacks receive a success flag; click and close callbacks receive nothing.
    /// </summary>
    void onBannerLoad(bool isLoad)
    {
        Debug.Log("Banner load: " + isLoad);
    }
    void onBannerShown(bool isShow)
    {
        Debug.Log("Banner show: " + isShow);
    }
    void onBannerClicked()
    {
        Debug.Log("Banner clicked");
    }
    void onBannerClosed()
    {
        Debug.Log("Banner closed");
    }
}
