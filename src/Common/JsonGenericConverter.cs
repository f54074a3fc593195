using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lordetro.Em2s.Configuration.Common
{
    /// <summary>
    /// Reads a JSON object into T: Create picks the instance from the loaded object, which is then
    /// populated from it. Writing is left to the default serialization.
    /// </summary>
    public abstract class JsonGenericConverter<T> : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JObject jObject = JObject.Load(reader);
            T target = Create(objectType, jObject);
            using (JsonReader objectReader = jObject.CreateReader())
            {
                serializer.Populate(objectReader, target);
            }

            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        protected abstract T Create(Type objectType, JObject jObject);
    }
}
