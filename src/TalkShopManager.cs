/*
 * Handles the two buttons of a talk popup. The shop button hides the popup and loads the shop
 * scene. The other button deactivates the popup and shows an interstitial ad. Each ad close or
 * not-displayed handler cancels the ad and reactivates the popup through OnCloseComplete.
 */
using UnityEngine;

public class TalkShopManager : MonoBehaviour {
    public SpriteButton buttonShop;
    public SpriteButton buttonSDK;
    public TalkShowShopSDK talkShop;

	void Start () {
        buttonShop.onClick = OnTapButtonShop;
        buttonSDK.onClick = OnTapButtonSDK;
	}
	
	void Update () {
	
	}

    void OnTapButtonShop(System.Object sender)
    {
        talkShop.Hide();
        SceneLevel.Load(SceneLevel.Shop);
    }

    void OnTapButtonSDK(System.Object sender)
    {
        Debug.Log("show adfuri");
        talkShop.gameObject.SetActive(false);
        // The popup is moved back to its fromWhere position while inactive, so it sits there when
        // reactivated.
        talkShop.gameObject.transform.position = talkShop.fromWhere;
        ShowAdfurikunIntersAd(0);
    }

    void OnCloseComplete()
    {
        talkShop.gameObject.SetActive(true);
        talkShop.is_opening = false;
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
        OnCloseComplete();
    }

    void AdfurikunIntersAdCustomClose(int index)
    {
        Debug.Log("close adk AdfurikunIntersAdCustomClose");
        AdfurikunUtility.instance.cancelIntersAd();
        OnCloseComplete();
    }

    void AdfurikunIntersAdNotDisplayed(int index)
    {
        Debug.Log("close adk AdfurikunIntersAdNotDisplayed");
        AdfurikunUtility.instance.cancelIntersAd();
        OnCloseComplete();
    }
    #endregion
}
