/*
 * Describes one coin purchase record as settable auto-properties, each tagged UsableProperty, on a
 * class that passes itself to DBObjectFactory.
 */
using UnityEngine;
public class MT_BUY_COIN : DBObjectFactory<MT_BUY_COIN>
{
    public const string table_name = "mt_buy_coin"; 

    [UsableProperty]
    public int id{ get;set; }
    [UsableProperty]
    public string name{ get;set; }
    /// <summary>
    /// Three separate int fields hold a value for each platform name, and nothing here keeps them
    /// consistent.
    /// </summary>
    [UsableProperty]
    public int coin_ios{ get;set; }
    [UsableProperty]
    public int coin_android{ get;set; }
    [UsableProperty]
    public int coin_appmart{ get;set; }
    [UsableProperty]
    public int act_flg{ get;set; }
    [UsableProperty]
    public string create_date{ get;set; }
    [UsableProperty]
    public string updated_date{ get;set; }
}
