/*
 * Keeps one news controller alive across scene loads: the first instance stores itself in the
 * static managerNews, and later copies destroy themselves. After each load, the news button is
 * hidden in the listed scenes and shown in all others. Tapping it, or calling SetActiveNews,
 * reloads the event list into News's static fields and converts escaped line breaks. It then
 * resets the shared scroll position and shows or toggles the news object.
 */
using UnityEngine;
using System;


public class ManagerNews : MonoBehaviour
{
	public  SpriteButton buttonNews;
	public  GameObject news;
	public  static ManagerNews managerNews;
	public  bool checkActive = true;
		
	void Awake()
	{
		if (managerNews == null) {
			managerNews = this;
			DontDestroyOnLoad (gameObject);
		} else
			Destroy (gameObject);
	}
		

	void OnLevelWasLoaded (int level)
	{
		// The comparisons use exact scene names, so a scene whose name matches none of them goes
		// to the else branch and shows the button.
		if (Application.loadedLevelName == "3-ShopScene" || Application.loadedLevelName == "4-AlbumScene" 
			|| Application.loadedLevelName == "5-SeriaCodeScene"|| Application.loadedLevelName == "6-MovieScene"
			|| Application.loadedLevelName == "7-SettingScene"|| Application.loadedLevelName=="1-TopScene") {
			buttonNews.gameObject.SetActive(false);
		} else {
			buttonNews.gameObject.SetActive(true);
		}
	}


	// Use this for initialization
	void Start ()
	{
		buttonNews.onClick = OnTapButtonNews;//调用函数
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}	
	
	/// <summary>
	/// Turns each literal backslash-n pair in stored text into a real line break. For example, the
	/// typed characters a, \, n, b become "a" and "b" on two lines.
	/// </summary>
	private string ReplaceEnterText (string text)
	{
		return text.Replace ("\\n", "\n");
	}

	private void OnTapButtonNews (object sender)//定义函数和event对应
	{
		// The popup is always shown here, so the flag says shown and the next SetActiveNews
		// call closes it.
		checkActive = true;
		News.scrollPosition.y = 0;
		News.list_mt_new_event = MainDataController.getListMTNewEvent ();
		for (int i = 0; i < News.list_mt_new_event.Count; i++) {
			News.list_mt_new_event [i].description = ReplaceEnterText (News.list_mt_new_event [i].description);
		}
		news.SetActive (true);
		news.GetComponent<News> ().LoadBanner ();
	}
	
	public void SetActiveNews ()
	{
		// The list is reloaded on both opening and closing; the flag's new value only decides
		// whether the news object ends up shown.
		checkActive = !checkActive;
		
		News.list_mt_new_event = MainDataController.getListMTNewEvent ();
		for (int i = 0; i < News.list_mt_new_event.Count; i++) {
			News.list_mt_new_event [i].description = ReplaceEnterText (News.list_mt_new_event [i].description);
		}
		News.scrollPosition.y = 0;
		news.SetActive (checkActive);
	}
}
