/*
 * Wraps Newtonsoft.Json so every conversion uses one shared settings object whose converter list
 * holds JsonConverterColor. The JObject and JArray builders go through a serializer made once from
 * those settings, while the string and parse methods pass the settings directly.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Coma.Utility {
    /// <summary>
    /// JSON conversions shared by the client, all with the project's converters (Unity Color).
    /// </summary>
    public static class JsonUtil {
        /// <summary>
        /// Static field initializers run in declaration order, so settings must come before
        /// serializer; swapping the two lines would hand null to JsonSerializer.Create.
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { Converters = { new JsonConverterColor() } };
        static readonly JsonSerializer serializer = JsonSerializer.Create(settings);

        /// <summary>
        /// JObject.FromObject throws when the data serializes to something other than a JSON
        /// object, such as a number or an array.
        /// </summary>
        public static JObject ToJObject(object data) {
            return JObject.FromObject(data, serializer);
        }

        public static JArray ToJArray(object data) {
            return JArray.FromObject(data, serializer);
        }

        public static string ToJsonString(object data, Formatting formatting = Formatting.None) {
            return JsonConvert.SerializeObject(data, formatting, settings);
        }

        public static T FromJson<T>(string json) {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static object FromJson(string json, Type type) {
            return JsonConvert.DeserializeObject(json, type, settings);
        }
    }
}
