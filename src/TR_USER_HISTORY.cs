using UnityEngine;

/// <summary>
/// TR_USER_HISTORY クラス
/// </summary>
public class TR_USER_HISTORY : DBObjectFactory<TR_USER_HISTORY>
{
	/// <summary>
	/// Play history per user. user_id is an int like TR_USERS.user_id, while the story key here is
	/// named story_info_id.
	/// </summary>
	public const string table_name = "tr_user_history";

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
	/// ストーリID
	/// </summary>	
	[UsableProperty]
	public string story_info_id {get;set;}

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
