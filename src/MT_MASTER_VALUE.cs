using UnityEngine;

/// <summary>
/// MT_MASTER_VALUE クラス
/// </summary>
public class MT_MASTER_VALUE : DBObjectFactory<MT_MASTER_VALUE>
{
	/// <summary>
	/// Table for distributed content. data_json and event_data_json are plain strings, set only
	/// when kind is 1 per their comments. The date column here is update_date, not updated_date.
	/// </summary>
	public const string table_name = "mt_master_value";

	/// <summary>
	/// マスターID
	/// </summary>	
	[UsableProperty]
	public string master_id {get;set;}

	/// <summary>
	/// 配布物の種別 1:イベント(デイリー機能含む)2:ログインボーナス3:キャンペーン/お知らせ(トップ絵バナー含む)4:着せカエ
	/// </summary>	
	[UsableProperty]
	public int kind {get;set;}
	
	/// <summary>
	/// 種別：「1」の項目だけ設定可能。 以下のItem ID一覧時に指定したIDを、「,」(半角カンマ)区切りで示す。
	/// </summary>	
	[UsableProperty]
	public string data_json {get;set;}
	
	/// <summary>
	/// 種別：「1」の項目だけ設定可能。 イベントの開催状況　日時, 場所, 出場条件, キャラクター, フレーム, 困っている人数の順で設定する。
	/// </summary>	
	[UsableProperty]
	public string event_data_json {get;set;}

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
