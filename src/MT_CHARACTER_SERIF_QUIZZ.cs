/*
 * Describes one record of mt_character_serif_quizz as UsableProperty-tagged auto-properties on a
 * class that passes itself to DBObjectFactory.
 */
using UnityEngine;
public class MT_CHARACTER_SERIF_QUIZZ : DBObjectFactory<MT_CHARACTER_SERIF_QUIZZ>
{
    public const string table_name = "mt_character_serif_quizz"; 

    [UsableProperty]
    public int id{ get;set; }
    [UsableProperty]
    public string character_id{ get;set; }
    /// <summary>
    /// quizz_id is a string, unlike the int id above, so it is compared as text.
    /// </summary>
    [UsableProperty]
    public string quizz_id{ get;set; }
    [UsableProperty]
    public int act_flg{ get;set; }
    [UsableProperty]
    public string create_date{ get;set; }
    [UsableProperty]
    public string updated_date{ get;set; }
}
