// Stand-in for the Heyzap ads SDK: where a banner would show
namespace Heyzap
{
	public class HZBannerShowOptions
	{
		public string Position;
	}
}
