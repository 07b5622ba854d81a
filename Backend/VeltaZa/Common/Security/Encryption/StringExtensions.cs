/*
 * Provides a read-only Json.NET converter that deserializes any type assignable to T by building a
 * TH and filling it from a JSON object. ReadJson loads the whole object into a JObject and gets
 * the instance from the overridable CreateInstance. It then replays the object through a token
 * reader that carries over the outer reader's parse settings, so Populate sees the same culture,
 * date, float and depth rules. CanWrite is false, so serialization uses the default path instead
 * of WriteJson.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace VeltaZa.Common.Security.Encryption
{
    internal class DuckConvert<T, TH> : JsonConverter
        where TH : new()
	{
        public override bool CanConvert(Type objectType)
            => typeof(T).IsAssignableFrom(objectType);

        public override bool CanWrite => false;

        /// <summary>
        /// 读取Json格式转对象
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            // Arrays and primitive values yield null rather than an error.
            if (reader.TokenType != JsonToken.StartObject)
                return null;

            var jObject = JObject.Load(reader);
            var t = CreateInstance();

            using var subReader = CopyReaderForObject(reader, jObject);
            serializer.Populate(subReader, t);

            return t;
        }

        /// <summary>
        /// Json基底
        /// </summary>
        protected virtual TH CreateInstance()
		{
			// Override to supply a preconfigured instance; the default uses TH's parameterless
			// constructor.
			return new ();
		}

        /// <summary>
        /// 输出
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Reached only by a direct call; any value that is not a T is rejected.
            if (value is not T)
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            serializer.Serialize(writer, value);
        }

        public static JsonReader CopyReaderForObject(JsonReader reader, JToken tokenToRead)
		{
			var jTokenReader = tokenToRead.CreateReader();
			jTokenReader.Culture = reader.Culture;
			jTokenReader.DateFormatString = reader.DateFormatString;
			jTokenReader.DateParseHandling = reader.DateParseHandling;
			jTokenReader.DateTimeZoneHandling = reader.DateTimeZoneHandling;
			jTokenReader.FloatParseHandling = reader.FloatParseHandling;
			jTokenReader.MaxDepth = reader.MaxDepth;
			jTokenReader.SupportMultipleContent = reader.SupportMultipleContent;
			return jTokenReader;
		}
	}
}
