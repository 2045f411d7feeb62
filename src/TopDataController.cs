/*
 * Caches user rows from the local user database in static fields. Each table is loaded on first
 * access with the condition 1=1 and reused until ResetUserData clears the cache.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopDataController
{
    static TR_USERS user = null;
    static TR_USER_TOKEN user_token;
    static TR_USER_ITEMS user_item;
    static TR_USER_STORIES user_story;
    static List<TR_USER_STORIES> list_tr_user_stories;

    /// <summary>
    /// Call this after the user database changes, or the getters keep returning the old objects.
    /// list_tr_user_stories is not touched here.
    /// </summary>
    public static void ResetUserData()
    {
        user = null;
        user_token = null;
        user_item = null;
        user_story = null;
    }

    /// <summary>
    /// Only a null field triggers a load, so the loaded object stays cached even if the table held
    /// no rows.
    /// </summary>
    public static TR_USERS getUser()
    {
        if (user == null)
        {
            user = new TR_USERS();
            user.load(ILocalData.UserDBQuery(), ILocalData.UserDBQuery().NameDB, "tr_users", "1=1", false);
        }

        return user;
    }

    public static TR_USER_TOKEN getUserToken()
    {
        if (user_token == null)
        {
            user_token = new TR_USER_TOKEN();
            user_token.load(ILocalData.UserDBQuery(), ILocalData.UserDBQuery().NameDB, "tr_user_token", "1=1", false);
        }

        return user_token;
    }

    public static TR_USER_ITEMS getUserItems()
    {
        if (user_item == null)
        {
            user_item = new TR_USER_ITEMS();
            user_item.load(ILocalData.UserDBQuery(), ILocalData.UserDBQuery().NameDB, "tr_user_items", "1=1", false);
        }

        return user_item;
    }

    public static TR_USER_STORIES getUserStories()
    {
        if (user_story == null)
        {
            user_story = new TR_USER_STORIES();
            user_story.load(ILocalData.UserDBQuery(), ILocalData.UserDBQuery().NameDB, "tr_user_stories", "1=1", false);
        }

        return user_story;
    }

    /// <summary>
    /// Unlike the getters above, this is not cached: every call runs GetTable on tr_user_stories
    /// again.
    /// </summary>
    public static List<TR_USER_STORIES> getListTrUserStories()
    {
        return ILocalData.UserDBQuery().GetTable<TR_USER_STORIES>(
            "tr_user_stories", 
            ILocalData.UserDBQuery().NameDB
            );
        
    }
}
