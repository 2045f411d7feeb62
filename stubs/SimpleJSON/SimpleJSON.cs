// Stand-in for the SimpleJSON library: src only imports its namespace.
namespace SimpleJSON
{
	public class JSONNode
	{
	}
}
