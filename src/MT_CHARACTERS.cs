/*
 * Describes one character record, keyed by a string character_id that other records here also
 * carry, as UsableProperty-tagged auto-properties on a DBObjectFactory of itself.
 */
using UnityEngine;
public class MT_CHARACTERS : DBObjectFactory<MT_CHARACTERS>
{
    public const string table_name = "mt_characters"; 

    [UsableProperty]
    public string character_id{ get;set; }
    [UsableProperty]
    public string name{ get;set; }
    [UsableProperty]
    public string information{ get;set; }
    [UsableProperty]
    public int act_flg{ get;set; }
    [UsableProperty]
    public string create_date{ get;set; }
    [UsableProperty]
    public string updated_date{ get;set; }
}
