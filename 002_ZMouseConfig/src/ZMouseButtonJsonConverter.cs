/*
 * Reads a ZMouseButton from a JSON object by taking its KeyName string and returning the matching
 * predefined instance from ZMouseButton.AllZMouseButtons. CanWrite is false, so writing is left to
 * the serializer's default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace ZMouseConfig
{
    public class ZMouseButtonJsonConverter : JsonConverter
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
            JToken jToken = jsonObject["KeyName"];
            string keyName = jToken.Value<string>();
            // Names are compared with ordinal, case-sensitive string equality. First throws
            // InvalidOperationException when no button has this name.
            return ZMouseButton.AllZMouseButtons.First(z => z.KeyName == keyName);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ZMouseButton);
        }


    }
}
