/*
 * Runs once-per-second countdown counters kept by integer key, and keeps an AP regeneration timer
 * in step with the server clock. The first TimerUpdate registers a TimerAP and a TimeLove counter
 * in a static dictionary. On start or resume in the main or shop scene, it fetches the server's
 * current time and passes it to each counter's OnCompleteUpdateTime. Update ticks every counter
 * about once a second. TimerAP works out how many AP periods have passed since last_update_ap,
 * asks the server to add them, and restarts its countdown from the reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region CounterItem
/// <summary>
/// Counts down in whole ticks, one per Update call while counting. IsDone only reports that
/// counting is off, so a stopped counter reads as done even with ticks left.
/// </summary>
public abstract class CounterItem
{
    public uint ticks;
    public Action<bool> onstart;
    public Action oncomplete;
    public Action<uint> onupdate;

    bool update;
    /// <summary>
    /// Subclasses set this flag to keep onstart from firing again; nothing here clears it.
    /// </summary>
    protected bool isStarted;

    public bool IsDone
    {
        get
        {
            return !update;
        }
    }

    public virtual void Update()
    {
        if (!update)
        {
            return;
        }

        // ticks is unsigned, so the test below is true only at exactly zero, and decrementing from
        // 0 wraps to uint.MaxValue.
        ticks--;

        if (ticks <= 0)
        {
            if (oncomplete != null)
            {
                oncomplete();
            }

            // oncomplete runs before the OnCompleteTimer hook, and onupdate still receives the
            // final 0.
            OnCompleteTimer();

            update = false;
        }

        if (onupdate != null)
        {
            onupdate(ticks);
        }
    }

    public virtual void OnCompleteUpdateTime(DateTime serverTime)
    {
    }

    protected virtual void OnCompleteTimer()
    {
    }

    public virtual void StartCounting()
    {
        update = true;
    }

    public virtual void StopCounting()
    {
        update = false;
    }
}
#endregion

#region TimerAP
public class TimerAP : CounterItem
{
    /// <summary>
    /// When AP is already at ap_max, no request is sent; only onstart is raised.
    /// </summary>
    public override void OnCompleteUpdateTime(System.DateTime serverTime)
    {
        TR_USERS user = TopDataController.getUser();
        if (user.ap >= Singleton<DataSettingController>.Shared().Value.ap_max)
        {
            RaiseStart();
            return;
        }

        TR_USER_TOKEN userToken = TopDataController.getUserToken();
        // Without a usable last_update_ap, the counter stops and requests a zero AP change so the
        // server returns a fresh baseline; UpdateAPCallback then restarts counting.
        if (string.IsNullOrEmpty(user.last_update_ap) || user.last_update_ap.Equals("0") || user.last_update_ap.ToUpper().Equals("NULL")) // Network
        {
            this.StopCounting();

            MainAPIController.updateAP(user.user_id.ToString(), userToken.token_value, string.Empty, string.Empty, 0, UpdateAPCallback);
            return;
        }

        DateTime last_update = Utilities.ParseDateTime(user.last_update_ap, "yyyy-MM-dd HH:mm:ss");
        TimeSpan difference = serverTime.Subtract(last_update);
        int numberOfSeconds = (int)difference.TotalSeconds;
        int limit = Singleton<DataSettingController>.Shared().Value.time_increase_ap;

        // Example: limit 300 and 725 elapsed seconds give numberOfGetAP 2 and leftTime 300 - 125 =
        // 175. The server is asked for 2 AP, and the countdown later resumes at 175. An exact
        // multiple of limit yields a full 300, never 0.
        int numberOfGetAP = numberOfSeconds / limit;
        int leftTime = limit - (numberOfSeconds % limit);

        // Counting stays off while a request is pending; UpdateAPCallback decides whether to
        // resume.
        this.StopCounting();
        this.ticks = (uint)leftTime;
        if (numberOfGetAP > 0)  // Network
        {
            MainAPIController.updateAP(user.user_id.ToString(), userToken.token_value, string.Empty, string.Empty, numberOfGetAP, UpdateAPCallback);
        }
        else
        {
            this.StartCounting();

            RaiseStart();
        }
    }

    public override void StartCounting()
    {
        base.StartCounting();

        // Only a spent countdown is refilled with a full AP period; a ticks value set beforehand,
        // as in OnCompleteUpdateTime, is kept.
        if (ticks <= 0)
        {
            ticks = (uint)Singleton<DataSettingController>.Shared().Value.time_increase_ap;
        }
    }

    protected override void OnCompleteTimer()
    {
        TR_USERS user = TopDataController.getUser();
        TR_USER_TOKEN userToken = TopDataController.getUserToken();
        // Each time the countdown reaches zero, ap_increase AP are added through the server; this
        // method is also passed to the network popup as its retry action.
        MainAPIController.updateAP(user.user_id.ToString(), userToken.token_value, string.Empty, string.Empty, Singleton<DataSettingController>.Shared().Value.ap_increase, UpdateAPCallback);
    }

    void RaiseStart()
    {
        // onstart receives true while counting runs and false when AP is capped and the counter is
        // stopped.
        if (onstart != null && !isStarted)
        {
            onstart(!this.IsDone);
            isStarted = true;
        }
    }

    void UpdateAPCallback(string apReturn, string server_time, float timeLoad, StatusCode status_code)
    {
        if (status_code == StatusCode.Success)
        {
            TR_USERS user = TopDataController.getUser();
            // The server's AP value and time become the new baseline and are saved both on the
            // cached user and through MainDataController.
            user.ap = int.Parse(apReturn);
            user.last_update_ap = server_time;
            MainDataController.UpdateAP(user.ap);
            MainDataController.UpdateUserValue("last_update_ap", user.last_update_ap);

            // Counting resumes only below ap_max; at the cap the counter stops, which IsDone then
            // reports.
            if (user.ap < Singleton<DataSettingController>.Shared().Value.ap_max)
            {
                this.StartCounting();
            }
            else
            {
                this.StopCounting();
            }

            RaiseStart();

            if (oncomplete != null)
            {
                oncomplete();
            }
        }
        else
        {
            PopupNetwork.popup.ShowPopup(status_code, OnCompleteTimer);
        }
    }
}
#endregion

#region Timer time love
public class TimerUpdate : MonoBehaviour
{
    #region KEY
    public const int KEY_AP = 0;
    public const int KEY_LOVE = 1;
    #endregion

    #region Variables
    const float update_interval = 1; // 1s
    float startTime;
    public static TimerUpdate shared = null;
    /// <summary>
    /// This dictionary is static, so registered counters and their remaining ticks outlive any
    /// single TimerUpdate instance or scene.
    /// </summary>
    static Dictionary<int, CounterItem> listCounter = new Dictionary<int, CounterItem>();

    /// <summary>
    /// AP
    /// </summary>
    int ap_second = 0;

    bool isShowNetworkErrorPopup = false;
    #endregion

    /// <summary>
    /// When the key is already taken, this returns false and keeps the existing counter.
    /// </summary>
    public bool AddCounter(int key, CounterItem item)
    {
        if (!listCounter.ContainsKey(key))
        {
            listCounter.Add(key, item);
            return true;
        }

        return false;
    }

    public void RemoveCounter(int key)
    {
        if (listCounter.ContainsKey(key))
        {
            listCounter.Remove(key);
        }
    }

    /// <summary>
    /// Returns null for an unknown key instead of throwing.
    /// </summary>
    public CounterItem this[int key]
    {
        get
        {
            if (listCounter.ContainsKey(key))
            {
                return listCounter[key];
            }

            return null;
        }
    }

    void Awake()
    {
        // Only the first instance registers counters and sets isAwakening, so only that instance
        // reloads the server time in Start and on resume.
        if (shared == null)
        {
            if (counterAP == null)
            {
                counterAP = new TimerAP();
                this.AddCounter(KEY_AP, counterAP);
            }

            if (counterLoveItem == null)
            {
                counterLoveItem = new TimeLove();
                this.AddCounter(KEY_LOVE, counterLoveItem);
            }

            shared = this;
            isAwakening = true;
        }
    }

    void Start()
    {
        startTime = Time.time;
        if (isAwakening)
        {
            LoadTime();
        }

        // This runs in every instance's Start: outside the main scene the AP counter's callbacks
        // are cleared, and outside the shop scene the love counter's are.
        if (counterAP != null && !Application.loadedLevelName.Equals(SceneLevel.Main))
        {
            counterAP.onupdate = null;
            counterAP.oncomplete = null;
        }

        if (counterLoveItem != null
            && !Application.loadedLevelName.Equals(SceneLevel.Shop))
        {
            counterLoveItem.onupdate = null;
            counterLoveItem.oncomplete = null;
        }
    }

    void Update()
    {
        // A long frame still yields only one tick, because startTime is reset to the current time
        // rather than advanced by one interval.
        if (Time.time - startTime >= update_interval)
        {
            startTime = Time.time;
            foreach (KeyValuePair<int, CounterItem> item in listCounter)
            {
                CounterItem counter = item.Value;
                counter.Update();
            }
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // On resume the server time is fetched again, so TimerAP recomputes its state from the
        // server clock.
        if (pauseStatus == false)
        {
            if (isAwakening)
            {
                LoadTime();
            }
        }
    }

    void OnApplicationQuit()
    {
    }

    void OnLevelWasLoaded(int level)
    {
    }
    Rect rectUpdate;
    #region LoadTime
    bool isAwakening = false;
    public void LoadTime()
    {
        DevLog.Hlog("[TimerUpdate] - LoadTime /SceneLevel.Main :" + SceneLevel.Main);
        DevLog.Hlog("[TimerUpdate] - LoadTime /SceneLevel.Shop :" + SceneLevel.Shop);
        // Only the main and shop scenes request the time; elsewhere the counters keep ticking from
        // their current values.
        if (Application.loadedLevelName.Equals(SceneLevel.Main) ||
            Application.loadedLevelName.Equals(SceneLevel.Shop))
        {
            user = TopDataController.getUser();
            DevLog.Hlog("[TimerUpdate] - LoadTime /user :" + user);
            token = TopDataController.getUserToken();
            DevLog.Hlog("[TimerUpdate] - LoadTime /token :" + token);

            MainAPIController.GetCurrentTime(user.user_id.ToString(), token.token_value, OnComplete_GetTime);
        }
    }
    #endregion

    #region Variable
    static CounterItem counterAP;
    static CounterItem counterLoveItem;
    #endregion

    TR_USERS user;
    TR_USER_TOKEN token;
    #region Rest API Domain
    void Request_Time()
    {
        // Reuses the user and token stored by LoadTime.
        MainAPIController.GetCurrentTime(user.user_id.ToString(), token.token_value, OnComplete_GetTime);
    }

    void OnComplete_GetTime(string time, StatusCode status)
    {
        DevLog.Hlog("[TimerUpdate] - OnComplete_GetTime /time :" + time);
        DevLog.Hlog("[TimerUpdate] - OnComplete_GetTime /status :" + status);
        if (status == StatusCode.Success)
        {
            // Every registered counter receives the same parsed server time.
            System.DateTime serverTime = Utilities.ParseDateTime(time, "yyyy-MM-dd HH:mm:ss");
            DevLog.Hlog("[TimerUpdate] - OnComplete_GetTime /serverTime :" + serverTime);
            foreach (KeyValuePair<int, CounterItem> item in listCounter)
            {
                CounterItem counter = item.Value;
                counter.OnCompleteUpdateTime(serverTime);
            }
        }
        else if (status == StatusCode.Failed && !LoveDeath.isShowNetworkErrorPopup && !LoveDeath.isShowPopupDL)
        {
            // Reached only on Failed while the LoveDeath flags show no other network or DL popup;
            // the retry calls Request_Time.
            PopupGUINetwork.popup.ShowPopupGUI(new Action(Request_Time));
        }
        DevLog.Hlog("[TimerUpdate] - OnComplete_GetTime FInish");
    }
    #endregion
}
#endregion
