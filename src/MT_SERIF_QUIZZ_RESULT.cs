using UnityEngine;

/// <summary>
/// MT_SERIF_QUIZZ_RESULT クラス
/// </summary>
public class MT_SERIF_QUIZZ_RESULT : DBObjectFactory<MT_SERIF_QUIZZ_RESULT>
{
	/// <summary>
	/// Result rows for a quiz, with a display order in position. love is an int here, unlike the
	/// float love in MT_SERIF_NORMAL.
	/// </summary>
	public const string table_name = "mt_serif_quizz_result";

	/// <summary>
	/// クイズ結果ID
	/// </summary>	
	[UsableProperty]
	public int quizz_result_id {get;set;}

	/// <summary>
	/// クイズID
	/// </summary>	
	[UsableProperty]
	public string quizz_id {get;set;}

	/// <summary>
	/// パターン区分
	/// </summary>	
	[UsableProperty]
	public int pattern {get;set;}

	/// <summary>
	/// 選択時セリフ内容
	/// </summary>	
	[UsableProperty]
	public string text_choose {get;set;}

    /// <summary>
    /// 結果内容
	/// </summary>	
	[UsableProperty]
    public string text_result { get; set; }

	/// <summary>
	/// ボイス（ファイル名 / URL）
	/// </summary>	
	[UsableProperty]
	public string voice {get;set;}

    /// <summary>
	/// ロン量
	/// </summary>	
	[UsableProperty]
	public int love {get;set;}

    /// <summary>
	/// 表示順番
	/// </summary>	
	[UsableProperty]
	public int position {get;set;}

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
    public string updated_date { get; set; }
}
