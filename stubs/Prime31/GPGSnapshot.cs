// Stand-in for the Prime31 Play Game Services plugin: a loaded cloud-save snapshot
namespace Prime31
{
	public class GPGSnapshot
	{
		public byte[] snapshotData;
	}
}
