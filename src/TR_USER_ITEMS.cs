using UnityEngine;

/// <summary>
/// TR_USER_ITEMS クラス
/// </summary>
public class TR_USER_ITEMS : DBObjectFactory<TR_USER_ITEMS>
{
	/// <summary>
	/// Item stock per user. item_id is a string like MT_ITEMS.item_id. quantity is an int with no
	/// range check in this class.
	/// </summary>
	public const string table_name = "tr_user_items";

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
	/// アイテムID
	/// </summary>	
	[UsableProperty]
	public string item_id {get;set;}

	/// <summary>
	/// アイテム数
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
