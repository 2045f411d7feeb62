/*
 * Describes one banner record as settable auto-properties, each tagged UsableProperty, on a class
 * that passes itself as the type argument of DBObjectFactory.
 */
using UnityEngine;
public class MT_BANNER : DBObjectFactory<MT_BANNER>
{
    public const string table_name = "mt_banner"; 

    [UsableProperty]
    public int id{ get;set; }
    [UsableProperty]
    public string banner_title{ get;set; }
    [UsableProperty]
    public string banner_img{ get;set; }
    [UsableProperty]
    public string banner_link{ get;set; }
    [UsableProperty]
    public string banner_description{ get;set; }
    [UsableProperty]
    public int act_flg{ get;set; }
    /// <summary>
    /// The date fields are strings, so nothing in this class parses or checks their format.
    /// </summary>
    [UsableProperty]
    public string create_date{ get;set; }
    [UsableProperty]
    public string updated_date{ get;set; }
    [UsableProperty]
    public int serial_code{ get;set; }
}
