/*
 * Reads and writes the local master and user databases with SQL strings run through ILocalData
 * query objects, and maps each DataRow into an MT_ or TR_ row object through Initialize. Master
 * tables supply news, serif lines, quizzes with their answers, story volumes and banners; user
 * tables hold the user row, per-story love ratio and volumes. Text values such as story ids go
 * through escapeSql before being placed in quoted literals. UpdateAP, UpdateCoin and
 * UpdateUserValue log exceptions instead of throwing them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Data;
using System.Linq;


public class MainDataController {
	
	public static List<MT_NEW_EVENT> getListMTNewEvent(){
		
		List<MT_NEW_EVENT> datas = new List<MT_NEW_EVENT> ();
		
		// Rows come back with the highest id first; a null or empty table yields an empty list
		// rather than null.
		string query = "SELECT * FROM mt_news_event  ORDER BY id DESC ";
		
		DataTable table = ILocalData.MasterDBQuery().excuteQuery (query);
		if (table != null && table.Rows.Count > 0) {

			for(int i=0;i<table.Rows.Count;i++)
			{
				MT_NEW_EVENT mt_news = new MT_NEW_EVENT();
				mt_news.Initialize(table.Rows[i]);
				datas.Add(mt_news);
			}
		}
		
		return datas;
	}

    public static float GetLovePointForCurrentStory()
    {
        TR_USERS _user = TopDataController.getUser();
        float love_point = 0;
        // Joins the user row to tr_user_stories on that user's current story_id and user_id, then
        // takes love_ratio from the first match; with no match the result stays 0.
        string query_user_stories = string.Format("SELECT * FROM tr_users t1 INNER JOIN tr_user_stories t2 on t1.story_id=t2.story_id and t1.user_id={0} and t2.user_id=t1.user_id", _user.user_id);
        DataTable table = ILocalData.UserDBQuery().excuteQuery(query_user_stories);
        if (table != null && table.Rows.Count > 0)
        {
            love_point = Convert.ToSingle(table.Rows[0]["love_ratio"]);
        }

        return love_point;
    }

    public static bool SetLovePointForCurrentStory(float love_point)
    {
        MainScript.addString(string.Format("[MainDataController] - SetLovePointForCurrentStory /love_point : " + love_point));
        bool isUpdate = false;
        TR_USERS _user = TopDataController.getUser();
        // The row is chosen by the user's current story_id, and the return value is whatever
        // excuteNonQuery reports.
        string query = string.Format("Update tr_user_stories set love_ratio={0} where story_id='{1}'", love_point, escapeSql(_user.story_id));
        isUpdate = ILocalData.UserDBQuery().excuteNonQuery(query);
        MainScript.addString(string.Format("[MainDataController] - SetLovePointForCurrentStory /success : " + isUpdate));
        return isUpdate;
    }

	public static void UpdateAP(int ap){
		
		// There is no WHERE clause, so every row in tr_users takes this value.
		string query = string.Format ("UPDATE tr_users SET ap={0}", ap);
		try {
			ILocalData.UserDBQuery().excuteNonQuery (query);
		} catch (Exception ex) {
			Debug.Log(ex.ToString());
		}
	}
	
	public static void UpdateCoin(int coin){
		
		string query = string.Format ("UPDATE tr_users SET coin={0}", coin);
		try {
			ILocalData.UserDBQuery().excuteNonQuery (query);
		} catch (Exception ex) {
			Debug.Log(ex.ToString());
		}
	}
	
	public static void UpdateUserValue(string key, object value){
		
		string query;
		// Strings are quoted and escaped; other values are inserted by their ToString form, e.g.
		// key coin with 50 gives UPDATE tr_users SET coin=50. key is inserted as written, so it
		// must be a column name.
		if (value.GetType () == typeof(string))
			query = string.Format ("UPDATE tr_users SET {0}='{1}'", key, escapeSql(value));
		else
			query = string.Format ("UPDATE tr_users SET {0}={1}", key, value);
		try {
			ILocalData.UserDBQuery().excuteNonQuery (query);
		} catch (Exception ex) {
			Debug.Log(ex.ToString());
		}
	}
	
	// Lay Serif Normal
	public static MT_SERIF_NORMAL getSerif(float current_love_point){
		
        // A love point of exactly -1 skips the weighted draw.
        bool isStartGame = current_love_point == -1;
		MT_SERIF_NORMAL serifNormal  = new MT_SERIF_NORMAL();
		
		string query = string.Format ("SELECT * FROM {0} ", "mt_serif_normal");
		
		DataTable table = ILocalData.MasterDBQuery().excuteQuery (query);
		
		List<MT_SERIF_NORMAL> list_serifs = new List<MT_SERIF_NORMAL> ();
		
		int idx = 0;
		if (table != null && table.Rows.Count > 0) {
			foreach(DataRow row in table.Rows){
				
				MT_SERIF_NORMAL serif = new MT_SERIF_NORMAL();
				serif.Initialize(row);
				list_serifs.Add(serif);
				idx ++;
			}
		}
        // The first row is the default. It is used for -1 and also when the roll falls outside the
        // summed ratio_random values, e.g. ratios summing to 80 leave rolls 80 to 99 on it.
        serifNormal = list_serifs[0];

        if (!isStartGame)
        {
            // Weighted pick: with ratios 30 and 70, a roll of 0 to 29 picks the first and 30 to
            // 99 the second.
            float rand = UnityEngine.Random.Range(0, 100);
            float temp = 0;
            foreach (MT_SERIF_NORMAL _serif in list_serifs)
            {
                // temp is the total of the earlier ratios, so each serif owns the half-open range
                // from temp up to temp plus its ratio_random, and a ratio of 0 owns no roll.
                if (rand >= temp && rand < temp + _serif.ratio_random)
                {
                    serifNormal = _serif;
                    break;
                }
                temp += _serif.ratio_random;
            }
        }
		
		// On desktop the fifth row is returned whatever the love point or roll.
		if (SystemInfo.deviceType == DeviceType.Desktop) {
			
			serifNormal = list_serifs[4];
		}
		return serifNormal;
	}
	
	public bool exitInRange(float values, float from, float to)
	{
		return false;
	}
	
	// Lay Serif Quizz
	public static MT_SERIF_QUIZZ_WITH_RESULT getSerif_Quiz(bool isTutorial){
		
		MT_SERIF_QUIZZ_WITH_RESULT quizzWithResult = new MT_SERIF_QUIZZ_WITH_RESULT ();
		quizzWithResult.mtSerif = new MT_SERIF_QUIZZ ();
		
		string query = string.Format ("SELECT * FROM {0} ", "mt_serif_quizz");
		
		DataTable table = ILocalData.MasterDBQuery().excuteQuery (query);
		
		if (table != null && table.Rows.Count > 0) {
			
			// Random.Range with int arguments excludes the upper bound, so idx can reach every
			// row. Desktop forces row 0, and tutorial mode always takes the second row instead.
			int idx = UnityEngine.Random.Range (0, table.Rows.Count);
			if (SystemInfo.deviceType == DeviceType.Desktop) {
				idx = 0;
			}
			quizzWithResult.mtSerif.Initialize (table.Rows[isTutorial ? 1:idx]);
		}
		quizzWithResult.listResults = new List<MT_SERIF_QUIZZ_RESULT> ();
		// Answers are loaded by the chosen quizz_id; if no quiz row was found, this is whatever a
		// new MT_SERIF_QUIZZ holds.
		query = string.Format ("SELECT * FROM {0} where quizz_id ='{1}' ", 
		                   "mt_serif_quizz_result",
		                   escapeSql(quizzWithResult.mtSerif.quizz_id));
		DevLog.Hlog ("[MainDataController]-sql :" + query);
		table = ILocalData.MasterDBQuery().excuteQuery (query);
		
		List<MT_SERIF_QUIZZ_RESULT> tmpResult = new List<MT_SERIF_QUIZZ_RESULT> ();
		if (table != null && table.Rows.Count > 0) {
			for(int i =0;i<table.Rows.Count;i++)
			{

				MT_SERIF_QUIZZ_RESULT _tmpQuizzResult = new MT_SERIF_QUIZZ_RESULT();
				_tmpQuizzResult.Initialize (table.Rows[i]);
				tmpResult.Add (_tmpQuizzResult);

			}
		}
		
		IEnumerable<MT_SERIF_QUIZZ_RESULT> _listResult = tmpResult;
		// Answers are copied into listResults from the highest position to the lowest. The sort is
		// stable, so equal positions keep their table order.
		_listResult = _listResult.OrderByDescending (_listResutls => _listResutls.position);
		
		foreach (MT_SERIF_QUIZZ_RESULT _results in _listResult) {
			quizzWithResult.listResults.Add(_results);
		}
					
		return quizzWithResult;
	}
	
	public static MT_STORY_VOLUMS getMtStoryVolumByStoryIDAndLove(string story_id, float love)
	{
		MT_STORY_VOLUMS mt_story_volum = new MT_STORY_VOLUMS ();
		
		// The float goes into the quoted ratio literal by its ToString form, e.g. 30 becomes '30'.
		// An exception or no matching row returns a new, uninitialized MT_STORY_VOLUMS rather than
		// null.
		string query = string.Format ("SELECT * FROM {0} where story_id ='{1}' and ratio ='{2}'",
		                              "mt_story_volums", escapeSql(story_id), love);
		try{
			DataTable table = ILocalData.MasterDBQuery().excuteQuery (query);
			if (table != null && table.Rows.Count > 0) {
				mt_story_volum.Initialize (table.Rows[0]);
			}	
		}catch(Exception)
		{
		}
		return mt_story_volum;
	}
		
	public static string getStoryTitlebyStoryIDAndLove(string story_id){
		string volumn_id = VolumControl.getCurrentMaxVolumn ();
		bool isVolumn = !string.IsNullOrEmpty (volumn_id);
		MT_STORY_VOLUMS mt_story_volum = new MT_STORY_VOLUMS ();
		string title = string.Empty;
		string query = string.Empty;
		// When VolumControl reports a current max volume, only that volum_id is read; otherwise
		// every volume of the story is a candidate.
		if(isVolumn)
		{
			query = string.Format ("SELECT * FROM {0} where story_id ='{1}' and volum_id ='{2}'",
			                       "mt_story_volums", escapeSql(story_id),  escapeSql(volumn_id));
		}else
		{

			query = string.Format ("SELECT * FROM {0} where story_id ='{1}'",
			                       "mt_story_volums", escapeSql(story_id));
		}
		try{
			DataTable table = ILocalData.MasterDBQuery().excuteQuery (query);
			List<MT_STORY_VOLUMS> listMTStoryVolumn = new List<MT_STORY_VOLUMS>();
			if (table != null && table.Rows.Count > 0) {
				foreach(DataRow row in table.Rows)
				{
					mt_story_volum = new MT_STORY_VOLUMS ();
					mt_story_volum.Initialize (row);
					listMTStoryVolumn.Add(mt_story_volum);
				}
				
				// The row sorting first by volum_id supplies the title, e.g. volumes 2 and 5 give
				// the title of 2. No rows or any exception leave the title empty.
				IEnumerable<MT_STORY_VOLUMS> orderedVolums = listMTStoryVolumn.OrderBy(_tmp => _tmp.volum_id);
				title = orderedVolums.First().title;
			}	
		}catch(Exception)
		{
			
		}
		return title;
		
	}
	
	
	/// <summary>
	/// Banners
	/// </summary>
	/// <returns>The MT banner.</returns>
	public static List<MT_BANNER> getListMTBanner()
	{
		// Each list helper reads a whole table through GetTable and passes that query object's own
		// NameDB. mt_ tables use MasterDBQuery and tr_ tables use UserDBQuery.
		return ILocalData.MasterDBQuery().GetTable<MT_BANNER>("mt_banner", ILocalData.MasterDBQuery().NameDB);
	}

	public static List<TR_USER_VOLUMS> getListTRUserVolums()
	{
		return ILocalData.UserDBQuery().GetTable<TR_USER_VOLUMS>("tr_user_volums", ILocalData.UserDBQuery().NameDB);
	}
	
	public static List<MT_STORY_VOLUMS> getListMTUserVolums()
	{
		return ILocalData.MasterDBQuery().GetTable<MT_STORY_VOLUMS>("mt_story_volums", ILocalData.MasterDBQuery().NameDB);
	}

    public static List<MT_SERIF_QUIZZ> getListMTSerifQuizz() {
        return ILocalData.MasterDBQuery().GetTable<MT_SERIF_QUIZZ>("mt_serif_quizz", ILocalData.MasterDBQuery().NameDB);
    }

    public static List<MT_STORIES> getListMT_STORIES() {
        return ILocalData.MasterDBQuery().GetTable<MT_STORIES>("mt_stories", ILocalData.MasterDBQuery().NameDB);
    }

    public static List<TR_USER_STORIES> getListTR_USER_STORIES() {
        return ILocalData.UserDBQuery().GetTable<TR_USER_STORIES>("tr_user_stories", ILocalData.UserDBQuery().NameDB);
    }

	// Doubles single quotes so a value can sit inside a quoted SQL literal
	private static string escapeSql(object value)
	{
		// A null value stays null, and a string such as it's becomes it''s.
		if (value == null)
			return null;
		return value.ToString().Replace("'", "''");
	}

}
