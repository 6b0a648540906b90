// Stand-in for the Prime31 plugins' JSON helper: decoding is handed on to Newtonsoft.Json
using Newtonsoft.Json.Linq;

namespace Prime31
{
	public static class Json
	{
		public static T decodeObject<T>(object parsedJson)
		{
			return JToken.FromObject(parsedJson).ToObject<T>();
		}
	}
}
