using UnityEngine;

/// <summary>
/// MT_PURCHASE_COIN クラス
/// </summary>
public class MT_PURCHASE_COIN : DBObjectFactory<MT_PURCHASE_COIN>
{
	/// <summary>
	/// Coin products. name is a string even though its comment speaks of a coin count. Prices are
	/// separate ints per platform. The date column is update_date, not updated_date.
	/// </summary>
	public const string table_name = "mt_purchase_coin";

	[UsableProperty]
	public int id {get;set;}

    /// <summary>
	/// コイン枚数
	/// </summary>	
	[UsableProperty]
	public string name {get;set;}

    /// <summary>
	/// 品目位符号
	/// </summary>	
	[UsableProperty]
	public int pg {get;set;}

    /// <summary>
	/// 購入価格(iOS)
	/// </summary>	
	[UsableProperty]
	public int buy_for_ios {get;set;}

    /// <summary>
	/// 購入価格(Android)
	/// </summary>	
	[UsableProperty]
	public int buy_for_android {get;set;}

    /// <summary>
	/// 連携区切りフラグ（0：WebView 1:AdTime）
	/// </summary>	
	[UsableProperty]
	public int link_kind {get;set;}

    /// <summary>
	/// リンク先
	/// </summary>	
	[UsableProperty]
	public string link {get;set;}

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
	public string update_date {get;set;}
}
