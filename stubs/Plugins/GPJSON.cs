// Stand-in of the PTB SDK's copy of SimpleJSON (namespace GPJSON): its JSONClass is the SimpleJSON replacement's.
namespace GPJSON
{
	public class JSONClass : SimpleJSON.JSONClass
	{
	}
}
