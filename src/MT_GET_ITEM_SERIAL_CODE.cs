/*
 * Describes one record of mt_get_item_serial_code as UsableProperty-tagged auto-properties on a
 * class that passes itself to DBObjectFactory.
 */
using UnityEngine;
public class MT_GET_ITEM_SERIAL_CODE : DBObjectFactory<MT_GET_ITEM_SERIAL_CODE>
{
    public const string table_name = "mt_get_item_serial_code"; 

    [UsableProperty]
    public int id{ get;set; }
    /// <summary>
    /// event_id is a string like MT_EVENT_SERIAL_CODE.event_id, so rows can be matched against that
    /// record.
    /// </summary>
    [UsableProperty]
    public string event_id{ get;set; }
    [UsableProperty]
    public string item_id{ get;set; }
    [UsableProperty]
    public int quantity{ get;set; }
    [UsableProperty]
    public int act_flg{ get;set; }
    [UsableProperty]
    public string create_date{ get;set; }
    [UsableProperty]
    public string updated_date{ get;set; }
}
