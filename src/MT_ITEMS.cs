using UnityEngine;

/// <summary>
/// MT_ITEMS クラス
/// </summary>
public class MT_ITEMS : DBObjectFactory<MT_ITEMS>
{
	/// <summary>
	/// Item table. item_kind holds 1, 2 or 3 per the field comment below. ratio is a float, and the
	/// dates are kept as strings, not DateTime.
	/// </summary>
	public const string table_name = "mt_items";

	/// <summary>
	/// アイテムID
	/// </summary>	
	[UsableProperty]
	public string item_id {get;set;}

	/// <summary>
	/// アイテムの種類(1:海のアイテム　2:お菓子アイテム　3:ぬいぐるみアイテム)
	/// </summary>	
	[UsableProperty]
	public int item_kind {get;set;}

	/// <summary>
	/// アイテム名称
	/// </summary>	
	[UsableProperty]
	public string item_name {get;set;}

	/// <summary>
	/// アイテム説明文
	/// </summary>	
	[UsableProperty]
	public string description {get;set;}

	/// <summary>
	/// アイテムの使用される群集り
	/// </summary>	
	[UsableProperty]
	public float ratio {get;set;}

	/// <summary>
	/// 効果処理区分
	/// </summary>	
	[UsableProperty]
	public int effect {get;set;}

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
