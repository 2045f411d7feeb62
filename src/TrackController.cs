/*
 * Static wrappers around Partytrack that act only on iOS and Android players and do nothing on
 * other platforms. startPartyTrack starts tracking with the key for the running platform; the
 * other methods send named events or a payment record.
 */
using UnityEngine;

public class TrackController {


    /// <summary>
    /// All members are static, so instances carry no state.
    /// </summary>
    public TrackController()
    {


    }

    /**
     * Party Track
     */
    public static void startPartyTrack() {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Partytrack.start(0, "YOUR_PARTYTRACK_IOS_APP_KEY");
        }
        if (Application.platform == RuntimePlatform.Android) {
            Partytrack.start(0, "YOUR_PARTYTRACK_ANDROID_APP_KEY");
        }
    }

    public static void trackTutorialFinish() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            Partytrack.sendEvent("TutorialFinished");
        }
    }

    public static void trackItemPV() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            Partytrack.sendEvent("ItemPV");
        }
    }

    public static void trackAlbumPV() {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            Partytrack.sendEvent("AlbumPV");
        }
    }

    /// <summary>
    /// Forwards the purchase details unchanged to Partytrack.sendPayment; the currency string and
    /// price are not checked here.
    /// </summary>
    public static void trackPayment(string itemName, int itemQuantity, string itemPriceCurrency, double itemPrice) {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
            Partytrack.sendPayment(itemName, itemQuantity, itemPriceCurrency, itemPrice);
        }
    }

}
