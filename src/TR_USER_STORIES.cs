using UnityEngine;

/// <summary>
/// TR_USER_STORIES クラス
/// </summary>
public class TR_USER_STORIES : DBObjectFactory<TR_USER_STORIES>
{
	/// <summary>
	/// Per-user story row. love_ratio is a float, as are love_ratio_min and love_ratio_max in
	/// MT_SETTINGS.
	/// </summary>
	public const string table_name = "tr_user_stories";

	/// <summary>
	/// ID
	/// </summary>	
	[UsableProperty]
	public int id {get;set;}

	/// <summary>
	/// ユーザーID
	/// </summary>	
	[UsableProperty]
	public int user_id {get;set;}

	/// <summary>
	/// プレイ中のストーリーID
	/// </summary>	
	[UsableProperty]
	public string story_id {get;set;}

	/// <summary>
	/// ロン比率
	/// </summary>	
	[UsableProperty]
	public float love_ratio {get;set;}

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
