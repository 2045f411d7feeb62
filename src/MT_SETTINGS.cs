using UnityEngine;

/// <summary>
/// MT_SETTINGS クラス
/// </summary>
public class MT_SETTINGS : DBObjectFactory<MT_SETTINGS>
{
	/// <summary>
	/// Game settings table. DataSettingController reads one row of it at construction and on
	/// Reload. Ratios and love bounds are floats. AP amounts and the recovery times, in minutes,
	/// are ints.
	/// </summary>
	public const string table_name = "mt_settings";

	/// <summary>
	/// 設定ID
	/// </summary>	
	[UsableProperty]
	public int id {get;set;}

	/// <summary>
	/// セリフ選出の比率
	/// </summary>	
	[UsableProperty]
	public float ratio_serif_normal {get;set;}

	/// <summary>
	/// クイズ比率
	/// </summary>	
	[UsableProperty]
	public float ratio_serif_quizz {get;set;}

	/// <summary>
	/// 最大回復量
	/// </summary>	
	[UsableProperty]
	public int ap_max {get;set;}

	/// <summary>
	/// 最低回復量
	/// </summary>	
	[UsableProperty]
	public int ap_min {get;set;}

	/// <summary>
	/// 定量回復量
	/// </summary>	
	[UsableProperty]
	public int ap_increase {get;set;}

	/// <summary>
	/// 選択反応学習モード
	/// </summary>	
	[UsableProperty]
	public int setup {get;set;}

	/// <summary>
	/// ロン値が回復するまでに掛かる時間(分)
	/// </summary>	
	[UsableProperty]
	public int time_increase_love {get;set;}

	/// <summary>
	/// APが回復するまでに掛かる時間(分)
	/// </summary>	
	[UsableProperty]
	public int time_increase_ap {get;set;}

	/// <summary>
	/// ロン値最大
	/// </summary>	
	[UsableProperty]
	public float love_ratio_max {get;set;}

	/// <summary>
	/// ロン値最小
	/// </summary>	
	[UsableProperty]
	public float love_ratio_min {get;set;}

	/// <summary>
	/// ロン値スタートデフォルト値
	/// </summary>	
	[UsableProperty]
	public float love_default {get;set;}

	/// <summary>
	/// 有効、無効フラグ
	/// </summary>	
	[UsableProperty]
	public int act_flg {get;set;}

	/// <summary>
	/// 作成日付
	/// </summary>	
	[UsableProperty]
	public string create_date {get;set;}

	/// <summary>
	/// 更新日付
	/// </summary>	
	[UsableProperty]
	public string updated_date {get;set;}

}
