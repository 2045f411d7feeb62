using UnityEngine;

/// <summary>
/// MT_STORIES クラス
/// </summary>
public class MT_STORIES : DBObjectFactory<MT_STORIES>
{
	/// <summary>
	/// Story list. story_id is a string key; MT_STORY_VOLUMS, TR_USERS and TR_USER_STORIES hold
	/// story_id fields of the same type.
	/// </summary>
	public const string table_name = "mt_stories";

	/// <summary>
	/// ストーリID
	/// </summary>	
	[UsableProperty]
	public string story_id {get;set;}

	/// <summary>
	/// ストーリタイトル
	/// </summary>	
	[UsableProperty]
	public string story_title {get;set;}

	/// <summary>
	/// ストーリ説明
	/// </summary>	
	[UsableProperty]
	public string story_description {get;set;}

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
