/*
 * SetupButton turns every object in listObj on or off and shows or hides banner ad 0 through
 * AdfurikunUtility.instance to match.
 */
using UnityEngine;

public class SetupButtonBanner : MonoBehaviour
{
    public GameObject[] listObj;

    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
    }

    private void SetupButton(bool active)
    {
        foreach (GameObject obj in listObj)
        {
            obj.SetActive(active);
        }
        if (!active)
        {
            AdfurikunUtility.instance.hideBannerAd(0);
        }
        else
        {
            AdfurikunUtility.instance.showBannerAd(0);
        }
    }

    public void Refresh()
    {
    }
}
