// Stand-in for the Prime31 Play Game Services plugin: how a snapshot save conflict is resolved
namespace Prime31
{
	public enum GPGSnapshotConflictPolicy
	{
		MostRecentlyModified
	}
}
