/*
 * Caches one MT_SETTINGS record fetched from the master database on construction; Reload
 * re-queries and replaces what Value returns.
 */
using UnityEngine;

public class DataSettingController : Singleton<DataSettingController>
{
    private MT_SETTINGS record;
	
	public DataSettingController()
	{
		Reload();
	}

    public void Reload()
    {
        this.record = ILocalData.MasterDBQuery().GetTable<MT_SETTINGS>(MT_SETTINGS.table_name, "1", 1);
    }

	public MT_SETTINGS Value
	{
		get
		{
            return this.record;
		}
	}
}
