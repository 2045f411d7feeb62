using System.IO;
using Xunit;

public class TopSceneTests
{
	[Fact]
	public void MasterSyncReachesTheMenuWithTheTablesDownloaded()
	{
		string data = Play.NewData();
		string screen = Play.Run(data, "wait 4", "screen");
		Assert.Contains("TopScript/menuSelect/buttonRegister", screen);
		Assert.True(File.Exists(Path.Combine(data, "master.sqlite")));
	}
}
