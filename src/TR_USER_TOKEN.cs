using UnityEngine;

/// <summary>
/// TR_USER_TOKEN クラス
/// </summary>
public class TR_USER_TOKEN : DBObjectFactory<TR_USER_TOKEN>
{
	/// <summary>
	/// Tokens per user. token_value is stored as a string and quantity as an int. Nothing here
	/// keeps quantity non-negative.
	/// </summary>
	public const string table_name = "tr_user_token";

	/// <summary>
	/// 入手ID
	/// </summary>	
	[UsableProperty]
	public int id {get;set;}

	/// <summary>
	/// ユーザーID
	/// </summary>	
	[UsableProperty]
	public int user_id {get;set;}

	/// <summary>
	/// 値
	/// </summary>	
	[UsableProperty]
	public string token_value {get;set;}
	
	/// <summary>
	/// 現在の数量
	/// </summary>	
	[UsableProperty]
	public int quantity {get;set;}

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
