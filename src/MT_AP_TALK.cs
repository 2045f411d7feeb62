/*
 * Describes one record of the mt_ap_talk table as settable auto-properties, each tagged
 * UsableProperty, on a class that passes itself as the type argument of DBObjectFactory.
 */
using UnityEngine;
public class MT_AP_TALK : DBObjectFactory<MT_AP_TALK>
{
    public const string table_name = "mt_ap_talk"; 

    [UsableProperty]
    public int ap_talk_id{ get;set; }
    [UsableProperty]
    public string character_id{ get;set; }
    [UsableProperty]
    public int ap{ get;set; }
    [UsableProperty]
    public int number{ get;set; }
    [UsableProperty]
    public int act_flg{ get;set; }
    [UsableProperty]
    public string create_date{ get;set; }
    [UsableProperty]
    public string updated_date{ get;set; }
}
