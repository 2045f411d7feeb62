/*
 * Runs the love countdown. When server time arrives, it computes the seconds left from the user's
 * last love update. It then stops, or starts counting with that many ticks, and fires onstart once
 * with whether it is running.
 */
using UnityEngine;
using System;

public class TimeLove : CounterItem
{
	#region implemented abstract members of CounterItem
	public override void OnCompleteUpdateTime (DateTime serverTime)
	{
		int remain_love = CheckLoveDouble (serverTime);
		if (remain_love <= 0) {
			StopCounting();
		} else {
			this.ticks = (uint)remain_love;
			StartCounting();
		}
		if (onstart != null && !isStarted) {
			onstart(!IsDone);
			isStarted = true;
		}
	}
	/// <summary>
	/// A missing, "0" or "NULL" timestamp gives 0. Example: an interval of 600 with 450 seconds
	/// elapsed gives 150.
	/// </summary>
	public static int CheckLoveDouble (DateTime serverTime)
	{
		TR_USERS tr_user = TopDataController.getUser ();
		string last_update_love = tr_user.last_update_love;
		if (string.IsNullOrEmpty (last_update_love) || last_update_love.Equals ("0") || last_update_love.ToUpper ().Equals ("NULL")) {
			return 0;
		}
		DateTime update_love = Utilities.ParseDateTime (last_update_love, "yyyy-MM-dd HH:mm:ss");
		TimeSpan tSpan = serverTime.Subtract (update_love);
		int second = ( int )tSpan.TotalSeconds;
		int time_increase_love = Singleton<DataSettingController>.Shared ().Value.time_increase_love;
		int remain_love = time_increase_love - second;
		return remain_love;
	}
	public override void StartCounting ()
	{
		base.StartCounting ();
		// A zero tick count restarts at the full interval.
		if (this.ticks <= 0) {
			this.ticks = (uint)Singleton<DataSettingController>.Shared ().Value.time_increase_love;
		}
	}
	protected override void OnCompleteTimer ()
	{
	}
	#endregion
}
