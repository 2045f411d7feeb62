using UnityEngine;

/// <summary>
/// MT_SERIF_NORMAL クラス
/// </summary>
public class MT_SERIF_NORMAL : DBObjectFactory<MT_SERIF_NORMAL>
{
	/// <summary>
	/// Normal lines. love is a float here but an int in MT_SERIF_QUIZZ_RESULT, so values moved
	/// between the two need converting.
	/// </summary>
	public const string table_name = "mt_serif_normal";

	/// <summary>
	/// セリフID
	/// </summary>	
	[UsableProperty]
	public string serif_normal_id {get;set;}

	/// <summary>
	/// 再生比率ランダム
	/// </summary>	
	[UsableProperty]
	public int ratio_random {get;set;}

	/// <summary>
	/// セリフ内容
	/// </summary>	
	[UsableProperty]
	public string text {get;set;}

	/// <summary>
	/// セリフパターン区分
	/// </summary>	
	[UsableProperty]
	public int pattern {get;set;}

	/// <summary>
	/// ロン量
	/// </summary>	
	[UsableProperty]
	public float love {get;set;}

	/// <summary>
	/// ボイス（ファイル名 / URL）
	/// </summary>	
	[UsableProperty]
	public string voice {get;set;}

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
