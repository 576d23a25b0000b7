/*
 * Reads a MediaKeyCode from a JSON object by taking only its HidPageValue and returning the
 * matching predefined instance from MediaKeyCode.AllKeyCodes. CanWrite is false, so the serializer
 * writes MediaKeyCode with its default writer and never calls WriteJson.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using ZMouseConfig.SubTypes;

namespace ZMouseConfig
{
    public class MediaKeyCodeJsonConverter : JsonConverter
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
            // Any other properties in the JSON object are ignored. First throws
            // InvalidOperationException when no media key code has this value.
            return ZMouseConfig.SubTypes.MediaKeyCode.AllKeyCodes.First(k => k.HidPageValue == hidPageValue);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ZMouseConfig.SubTypes.MediaKeyCode);
        }


    }
}
