using UnityEngine;

/// <summary>
/// MT_STORY_VOLUMS クラス
/// </summary>
public class MT_STORY_VOLUMS : DBObjectFactory<MT_STORY_VOLUMS>
{
	/// <summary>
	/// Volumes of a story. ratio is a float although its comment calls it a coin count. The
	/// condition fields are free strings whose format is not checked here.
	/// </summary>
	public const string table_name = "mt_story_volums";

	/// <summary>
	/// ID
	/// </summary>	
	[UsableProperty]
	public string story_volums_id {get;set;}

	/// <summary>
	/// ボリュームID
	/// </summary>	
	[UsableProperty]
	public string volum_id {get;set;}

	/// <summary>
	/// Story this volume belongs to, with the same string type as MT_STORIES.story_id.
	/// </summary>
	[UsableProperty]
	public string story_id {get;set;}

	/// <summary>
	/// サムネイル画像ファイル名
	/// </summary>	
	[UsableProperty]
	public string thumbnail_link {get;set;}

	/// <summary>
	/// ストーリタイトル
	/// </summary>	
	[UsableProperty]
	public string title {get;set;}

	/// <summary>
	/// ストーリー再生条件
	/// </summary>	
	[UsableProperty]
	public string story_condition {get;set;}

	/// <summary>
	/// ビデオ再生条件
	/// </summary>	
	[UsableProperty]
	public string video_condition {get;set;}

	/// <summary>
	/// 必要小銭数
	/// </summary>	
	[UsableProperty]
	public float ratio {get;set;}

	/// <summary>
	/// ムービーファイル名
	/// </summary>	
	[UsableProperty]
	public string movie_link {get;set;}

	/// <summary>
	/// サウンド設定
	/// </summary>	
	[UsableProperty]
	public string sound_link {get;set;}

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
