using UnityEngine;

/// <summary>
/// TR_USER_VOLUMS クラス
/// </summary>
public class TR_USER_VOLUMS : DBObjectFactory<TR_USER_VOLUMS>
{
	/// <summary>
	/// Links a user to a volum_id and story_id. Both are strings, as in MT_STORY_VOLUMS.
	/// </summary>
	public const string table_name = "tr_user_volums";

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
	/// ボリュームID
	/// </summary>	
	[UsableProperty]
	public string volum_id {get;set;}

	/// <summary>
	/// ストーリID
	/// </summary>	
	[UsableProperty]
	public string story_id {get;set;}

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
