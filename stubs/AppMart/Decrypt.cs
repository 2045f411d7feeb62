// Stand-in for the AppMart result decoder: turns ShopAppMart's result back into the bought product id.
using System;
using System.Text;

public static class Decrypt
{
	public static string Decrypt_Item(int userId, string data)
	{
		return Encoding.UTF8.GetString(Convert.FromBase64String(data));
	}
}
