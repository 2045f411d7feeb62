/*
 * Describes one record of mt_character_serif_normal as UsableProperty-tagged auto-properties on a
 * class that passes itself to DBObjectFactory.
 */
using UnityEngine;
public class MT_CHARACTER_SERIF_NORMAL : DBObjectFactory<MT_CHARACTER_SERIF_NORMAL>
{
    public const string table_name = "mt_character_serif_normal"; 

    [UsableProperty]
    public int id{ get;set; }
    /// <summary>
    /// Same string type as MT_CHARACTERS.character_id, so values can be matched between the two
    /// records.
    /// </summary>
    [UsableProperty]
    public string character_id{ get;set; }
    [UsableProperty]
    public string serif_normal_id{ get;set; }
    [UsableProperty]
    public int act_flg{ get;set; }
    [UsableProperty]
    public string create_date{ get;set; }
    [UsableProperty]
    public string updated_date{ get;set; }
}
