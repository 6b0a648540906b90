// Stand-in for the Tapjoy SDK: a purchase or reward request from a placement (none is ever made here)
namespace TapjoyUnity
{
	public class TJActionRequest
	{
	}
}
