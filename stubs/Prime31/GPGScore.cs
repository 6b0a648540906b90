// Stand-in for the Prime31 Play Game Services plugin: GPGScore, only passed to event handlers here
namespace Prime31
{
	public class GPGScore
	{
	}
}
