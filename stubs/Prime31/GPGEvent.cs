// Stand-in for the Prime31 Play Game Services plugin: GPGEvent, only passed to event handlers here
namespace Prime31
{
	public class GPGEvent
	{
	}
}
