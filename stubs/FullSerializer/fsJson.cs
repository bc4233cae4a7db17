// Stand-in for FullSerializer: JSON text in and out, through Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public static class fsJsonParser
    {
        /// <summary>
        /// Throws when the text is not JSON.
        /// </summary>
        public static fsData Parse(string input)
        {
            return new fsData(JToken.Parse(input));
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data)
        {
            return data.Token.ToString(Formatting.None);
        }
    }
}
