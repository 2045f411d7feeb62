// Stand-in for the Adfurikun ad SDK (AdfurikunUtility): keeps banner state, "shows" an interstitial for a second and then sends its close message to the given object.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour
{
	static AdfurikunUtility _instance;
	public List<int> bannersShown = new List<int>();
	public List<int> intersShown = new List<int>();
	public bool intersShowing;

	public static AdfurikunUtility instance
	{
		get
		{
			if (_instance == null) {
				GameObject go = new GameObject("AdfurikunUtility");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<AdfurikunUtility>();
			}
			return _instance;
		}
	}

	public void showBannerAd(int index)
	{
		if (!bannersShown.Contains(index))
			bannersShown.Add(index);
	}

	public void hideBannerAd(int index)
	{
		bannersShown.Remove(index);
	}

	public void showIntersAd(GameObject target, int index)
	{
		intersShown.Add(index);
		intersShowing = true;
		StartCoroutine(CloseInters(target, index));
	}

	IEnumerator CloseInters(GameObject target, int index)
	{
		yield return new WaitForSeconds(1f);
		if (intersShowing && target != null)
			target.SendMessage("AdfurikunIntersAdClose", index);
	}

	public void cancelIntersAd()
	{
		intersShowing = false;
	}
}
