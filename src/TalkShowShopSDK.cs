/*
 * A shop/ad popup that stores the first awakened instance in the static talkShop and shows, hides
 * and resets through it. When a callback is stored, either button slides the popup back to
 * fromWhere with iTween; then OnCloseComplete reactivates it, clears is_opening and invokes the
 * callback. Without a callback, the shop button hides the popup and loads the shop scene, while
 * the other button moves it to layer 11, slides it out and shows an interstitial ad. The ad
 * handlers here only cancel the ad.
 */
using UnityEngine;
using System;

public class TalkShowShopSDK : SpritePopup {
    public SpriteButton buttonShop;
    public SpriteButton buttonSDK;
    Action callback;

    public static TalkShowShopSDK talkShop = null;

	void Start () {
	
	}
	
	void Update () {
	
	}

    void Awake()
    {
        if (talkShop == null)
        {
            talkShop = this;
        }
    }

    public void ShowTalkShop(Action callback)
    {
        // A null argument keeps any callback stored by an earlier call, so a later call with null
        // still takes the callback path in the button handlers.
        if (callback != null)
        {
            this.callback = callback;
        }
        talkShop.Show();
    }

    void OnTapButtonShop(System.Object sender)
    {
        if (callback != null)
        {
            // iTween calls OnCloseComplete by name on this GameObject after the 0.5 second move.
            iTween.MoveTo(gameObject, iTween.Hash("position", fromWhere, "time", 0.5f, "easetype", closingEffect, "oncompletetarget", gameObject, "oncomplete", "OnCloseComplete"));
        }
        else
        {
            talkShop.Hide();
            SceneLevel.Load(SceneLevel.Shop);
        }
    }

    void OnTapButtonSDK(System.Object sender)
    {
        if (callback != null)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", fromWhere, "time", 0.5f, "easetype", closingEffect, "oncompletetarget", gameObject, "oncomplete", "OnCloseComplete"));
        }
        else
        {
            talkShop.gameObject.layer = 11;
            iTween.MoveTo(gameObject, iTween.Hash("position", fromWhere, "time", 0.5f, "easetype", closingEffect, "oncompletetarget", gameObject, "oncomplete", "OnCloseComplete"));
            Debug.Log("show adfuri");
            ShowAdfurikunIntersAd(0);
        }
    }

    void OnCloseComplete()
    {
        talkShop.gameObject.SetActive(true);
        talkShop.is_opening = false;
        if (callback != null)
        {
            callback();
        }
    }

    #region Adfurikun
    void ShowAdfurikunIntersAd(int index)
    {
        AdfurikunUtility.instance.showIntersAd(gameObject, index);
    }

    void AdfurikunIntersAdClose(int index)
    {
        Debug.Log("close adk AdfurikunIntersAdClose");
        AdfurikunUtility.instance.cancelIntersAd();
    }

    void AdfurikunIntersAdCustomClose(int index)
    {
        Debug.Log("close adk AdfurikunIntersAdCustomClose");
        AdfurikunUtility.instance.cancelIntersAd();
    }

    void AdfurikunIntersAdNotDisplayed(int index)
    {
        Debug.Log("close adk AdfurikunIntersAdNotDisplayed");
        AdfurikunUtility.instance.cancelIntersAd();
    }
    #endregion
}
