// Stand-in for the Prime31 Facebook plugin: the method of a Graph request
namespace Prime31
{
	public enum HTTPVerb
	{
		GET,
		POST
	}
}
