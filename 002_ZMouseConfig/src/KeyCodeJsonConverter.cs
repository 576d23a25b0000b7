/*
 * Reads a KeyCode from a JSON object by taking only its HidPageValue and returning the matching
 * predefined instance from KeyCode.AllKeyCodes. CanWrite is false, so the serializer writes
 * KeyCode with its default writer and never calls WriteJson.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig
{
    public class KeyCodeJsonConverter : JsonConverter
    {
        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            JToken jToken = jsonObject["HidPageValue"];
            byte hidPageValue = jToken.Value<byte>();
            // First throws InvalidOperationException when no predefined key code has this value.
            // If several share it, the earliest in the list is returned.
            return ZMouseConfig.SubTypes.KeyCode.AllKeyCodes.First(k => k.HidPageValue == hidPageValue);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ZMouseConfig.SubTypes.KeyCode);
        }


    }
}
