/*
 * Converts Unity Color values to and from a JSON object holding float properties a, b, g and r for
 * Newtonsoft.Json. CanConvert matches only the Color type, WriteJson writes the four channels as
 * one object, and ReadJson loads that object and reads each channel back by name, so the names
 * written and read must stay the same.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace Coma.Utility {
    public class JsonConverterColor: JsonConverter {
        public JsonConverterColor()
        {
        }

        public override bool CanConvert(Type objectType)
        {
            // Exact type equality, so a nullable Color property does not match this check.
            return typeof(Color) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Loading the whole object first means the channel properties can appear in any order.
            var j = JObject.Load(reader);
            return new Color()
            {
                a = (float)j["a"],
                b = (float)j["b"],
                g = (float)j["g"],
                r = (float)j["r"],
            };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var c = (Color)value;
            writer.WriteStartObject();
            writer.WritePropertyName("a");
            writer.WriteValue(c.a);

            writer.WritePropertyName("b");
            writer.WriteValue(c.b);

            writer.WritePropertyName("g");
            writer.WriteValue(c.g);

            writer.WritePropertyName("r");
            writer.WriteValue(c.r);
            writer.WriteEndObject();
        }
    }
}
