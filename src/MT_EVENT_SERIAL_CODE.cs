/*
 * Describes one serial-code event record, whose period is split into separate date and time
 * strings, as UsableProperty-tagged auto-properties on a DBObjectFactory of itself.
 */
using UnityEngine;
public class MT_EVENT_SERIAL_CODE : DBObjectFactory<MT_EVENT_SERIAL_CODE>
{
    public const string table_name = "mt_event_serial_code"; 

    [UsableProperty]
    public string event_id{ get;set; }
    [UsableProperty]
    public string event_description{ get;set; }
    /// <summary>
    /// The four bounds are independent strings, and nothing in this class combines, parses or
    /// orders them.
    /// </summary>
    [UsableProperty]
    public string date_from{ get;set; }
    [UsableProperty]
    public string date_to{ get;set; }
    [UsableProperty]
    public string time_from{ get;set; }
    [UsableProperty]
    public string time_to{ get;set; }
    [UsableProperty]
    public int act_flg{ get;set; }
    [UsableProperty]
    public string create_date{ get;set; }
    [UsableProperty]
    public string updated_date{ get;set; }
}
