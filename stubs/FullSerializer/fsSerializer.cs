// Stand-in for FullSerializer: turns objects into fsData and back, through Newtonsoft.Json.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public class fsSerializer
    {
        // Replace: a member the JSON names, a list too, ends equal to its JSON value, as in
        // FullSerializer; members the JSON does not name keep their values.
        private readonly JsonSerializer _json = JsonSerializer.CreateDefault(
            new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, _json));
            return new fsResult();
        }

        /// <summary>
        /// Fills the given object when it is one, otherwise makes a new one from the data.
        /// </summary>
        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            try
            {
                if (instance != null && !typeof(T).IsValueType && data.Token is JObject jObject)
                {
                    using (var reader = jObject.CreateReader())
                        _json.Populate(reader, instance);
                }
                else
                {
                    instance = data.Token.ToObject<T>(_json);
                }
            }
            catch (Exception exception)
            {
                return fsResult.Fail(exception.Message);
            }

            return new fsResult();
        }
    }
}
