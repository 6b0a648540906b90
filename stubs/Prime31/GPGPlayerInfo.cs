// Stand-in for the Prime31 Play Game Services plugin: the signed-in player's details
namespace Prime31
{
	public class GPGPlayerInfo
	{
		public string name;
	}
}
