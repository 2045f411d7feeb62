/*
 * Holds an array of Soomla currency packs as a SerializableObject subclass.
 */
using System.Xml.Serialization;

#region SerializableObject<ShopItems> Class
public class ShopItems : SerializableObject<ShopItems>
{
    public Soomla.Store.VirtualCurrencyPack[] currency_packs;
}
#endregion
