using UnityEngine;

/// <summary>
/// MT_SERIF_QUIZZ クラス
/// </summary>
public class MT_SERIF_QUIZZ : DBObjectFactory<MT_SERIF_QUIZZ>
{
	/// <summary>
	/// Quiz lines. MT_SERIF_QUIZZ_RESULT carries a quizz_id of the same string type, and
	/// MT_SERIF_QUIZZ_WITH_RESULT pairs a row of each.
	/// </summary>
	public const string table_name = "mt_serif_quizz";

	/// <summary>
	/// クイズID
	/// </summary>	
	[UsableProperty]
	public string quizz_id {get;set;}

	/// <summary>
	/// セリフ内容
	/// </summary>	
	[UsableProperty]
	public string text_quizz {get;set;}

	/// <summary>
	/// セリフパターン区分
	/// </summary>	
	[UsableProperty]
	public int pattern {get;set;}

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
