/*
 * Converts objects to and from compact JSON text with one shared FullSerializer serializer, and
 * every call asserts that the result had no failure and no warnings.
 */
using System;
using FullSerializer;
using UnityEngine;
using Object = UnityEngine.Object;

namespace VelraVel.Common.Runtime.Utils
{
    public static class DataSerializer
    {
        private static readonly fsSerializer Serializer = new fsSerializer();

        public static string Serialize<T>(T instanceToSerialize)
        {
            Serializer.TrySerialize(instanceToSerialize, out fsData data).AssertSuccessWithoutWarnings();

            return fsJsonPrinter.CompressedJson(data);
        }

        public static T Deserialize<T>(string dataToDeserialize) where T : new()
        {
            fsData data = fsJsonParser.Parse(dataToDeserialize);

            // The parsed data is written into a fresh default instance, which is why T needs a
            // parameterless constructor.
            T deserialize = new T();

            fsResult status = Serializer.TryDeserialize(data, ref deserialize);

            status.AssertSuccessWithoutWarnings();

            return deserialize;
        }

        /// <summary>
        /// This overload deserializes into the caller's variable, so T needs no parameterless
        /// constructor.
        /// </summary>
        public static void Deserialize<T>(string dataToDeserialize, ref T actualData)
        {
            fsData data = fsJsonParser.Parse(dataToDeserialize);

            Serializer.TryDeserialize(data, ref actualData).AssertSuccessWithoutWarnings();
        }
    }
}
