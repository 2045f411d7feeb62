using UnityEngine;

/// <summary>
/// MT_NEW_EVENT クラス
/// </summary>
public class MT_NEW_EVENT : DBObjectFactory<MT_NEW_EVENT>
{
	/// <summary>
	/// The table name is mt_news_event, not mt_new_event as the class name reads. date_from and
	/// date_to are strings, so any display-window check must parse them first.
	/// </summary>
	public const string table_name = "mt_news_event";

	/// <summary>
	/// ID
	/// </summary>	
	[UsableProperty]
	public int id {get;set;}

	/// <summary>
	/// タイトル
	/// </summary>	
	[UsableProperty]
	public string title {get;set;}

	/// <summary>
	/// イベント詳細
	/// </summary>	
	[UsableProperty]
	public string description {get;set;}

	/// <summary>
	/// 画像リンク
	/// </summary>	
	[UsableProperty]
	public string image {get;set;}

    /// <summary>
	/// イベントリンク
	/// </summary>	
	[UsableProperty]
	public string url {get;set;}

    /// <summary>
	/// 表示から
	/// </summary>	
	[UsableProperty]
	public string date_from { get; set; }

    /// <summary>
	/// 表示まで
	/// </summary>	
    [UsableProperty]
    public string date_to { get; set; }

    /// <summary>
	/// 有効、無効フラグ
	/// </summary>	
	[UsableProperty]
	public int act_flg { get; set; }

    /// <summary>
	/// create_date
	/// </summary>	
	[UsableProperty]
	public string create_date { get; set; }

    /// <summary>
	/// 更新日付
	/// </summary>	
	[UsableProperty]
	public string updated_date {get;set;}
}
