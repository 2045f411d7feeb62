/*
 * Describes one exchange record that pairs a coin amount with an item and quantity, as
 * UsableProperty-tagged auto-properties on a DBObjectFactory of itself.
 */
using UnityEngine;
public class MT_EXCHANGE_COIN_ITEM : DBObjectFactory<MT_EXCHANGE_COIN_ITEM>
{
    public const string table_name = "mt_exchange_coin_item"; 

    [UsableProperty]
    public int id{ get;set; }
    [UsableProperty]
    public string ec_id{ get;set; }
    [UsableProperty]
    public int coin{ get;set; }
    /// <summary>
    /// item is held as a string, while coin and quantity are ints.
    /// </summary>
    [UsableProperty]
    public string item{ get;set; }
    [UsableProperty]
    public int quantity{ get;set; }
    [UsableProperty]
    public int act_flg{ get;set; }
    [UsableProperty]
    public string create_date{ get;set; }
    [UsableProperty]
    public string updated_date{ get;set; }
}
