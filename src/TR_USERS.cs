using UnityEngine;

/// <summary>
/// TR_USERS クラス
/// </summary>
public class TR_USERS : DBObjectFactory<TR_USERS>
{
	/// <summary>
	/// Player record. ap and coin are ints. last_update_ap, last_update_love and the login dates
	/// are strings, so any elapsed-time arithmetic needs them parsed first.
	/// </summary>
	public const string table_name = "tr_users";

	/// <summary>
	/// ユーザーID
	/// </summary>	
	[UsableProperty]
	public int user_id {get;set;}

	/// <summary>
	/// ログインID
	/// </summary>	
	[UsableProperty]
	public string login_id {get;set;}

	/// <summary>
	/// パスワード
	/// </summary>	
	[UsableProperty]
	public string password {get;set;}

	/// <summary>
	/// ユーザーの端末ID
	/// </summary>	
	[UsableProperty]
	public string device_id {get;set;}

	/// <summary>
	/// 行動力
	/// </summary>	
	[UsableProperty]
	public int ap {get;set;}

	/// <summary>
	/// コイン数
	/// </summary>	
	[UsableProperty]
	public int coin {get;set;}

	/// <summary>
	/// デバイス機種区分
	/// </summary>	
	[UsableProperty]
	public int device_type {get;set;}

    /// <summary>
    /// チュートリアルステータス(保持)
    /// </summary>	
    [UsableProperty]
    public int tutorial { get; set; }

	/// <summary>
	/// 最後に再生したストーリID
	/// </summary>	
	[UsableProperty]
	public string story_id {get;set;}

	/// <summary>
	/// 最終引き行動力更新
	/// </summary>	
	[UsableProperty]
	public string last_update_ap {get;set;}

	/// <summary>
	/// ロン値最終更新
	/// </summary>	
	[UsableProperty]
	public string last_update_love {get;set;}

	/// <summary>
	/// ログイン日時
	/// </summary>	
	[UsableProperty]
	public string login_date {get;set;}

	/// <summary>
	/// 前回ログイン日時
	/// </summary>	
	[UsableProperty]
	public string preview_login_date {get;set;}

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
