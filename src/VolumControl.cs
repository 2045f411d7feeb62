/*
 * Reads the user's volume rows for the current story and unlocks the next volume when the love
 * value is high enough. getListUserVolums keeps rows whose story_id matches the user's and sorts
 * them by volum_id descending, so index 0 holds the highest, and the other two methods depend on
 * that order. getVolumByCurrentLove writes a row for the next volume straight into the local user
 * database and returns the love threshold just crossed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class VolumControl   {
    #region get list user volums sorted by volum_id
    public static List<TR_USER_VOLUMS> getListUserVolums()
    {
        List<TR_USER_VOLUMS> listVolums = new List<TR_USER_VOLUMS>();
        IEnumerable <TR_USER_VOLUMS> query = MainDataController.getListTRUserVolums();
        TR_USERS user = TopDataController.getUser();
        query = from _tmp in query where _tmp.story_id == user.story_id select _tmp;
        // The sort compares volum_id as strings, so the first element has the greatest volum_id,
        // not necessarily the greatest id.
        query = from _tmp in query orderby _tmp.volum_id descending select _tmp;
        listVolums = query.ToList<TR_USER_VOLUMS>();
        return listVolums;
    }
    #endregion

    #region get current max volumn
    public static string getCurrentMaxVolumn()
    {
        string maxVolumn = string.Empty;
        List<TR_USER_VOLUMS> list = getListUserVolums();
        if (list.Count != 0)
        {
            maxVolumn = list[0].volum_id;
        }
        return maxVolumn;
    }
    #endregion

    #region get volumn by heroin love
    public static int getVolumByCurrentLove(float currentLove)
    {
        int volumnID = 0;
        int user_volume_id = 0;

        List<TR_USER_VOLUMS> list = VolumControl.getListUserVolums();
        if (list.Count != 0)
        {
            // last volum
            volumnID = Int32.Parse(list[0].volum_id.Substring(list[0].volum_id.Length - 1, 1));
            user_volume_id = list[0].id;
        }

        // Only the last character of volum_id is parsed, and with no rows the level starts at 0.
        // Example: a last volume ending in 2 needs love 75; love 80 stores VL03 and returns 75,
        // while love 60 returns 0.
        if (currentLove >= (volumnID+1) * 25)
        {
            volumnID=volumnID+1;

            TR_USERS user = TopDataController.getUser();
            // The new row's id is the table's highest id plus one. story_id has its quotes doubled
            // because it is put into the SQL text.
            string query = string.Format("REPLACE INTO {0} VALUES ({1},{2},{3},{4},{5},{6},{7})"
                                , "tr_user_volums"
                                , "(SELECT IFNULL(MAX(id), 0) + 1 FROM tr_user_volums)"
                                , user.user_id
                                , "'" + "VL0" + volumnID + "'"
                                , "'" + (user.story_id ?? string.Empty).Replace("'", "''") + "'"
                                , 1
                                , "''"
                                , "''");

            ILocalData.UserDBQuery().excuteNonQuery(query);
        }
        else
        {
            volumnID = 0;
        }
        return volumnID*25;
    }
    #endregion

}
