namespace Microsoft.AspNetCore.Mvc
{
	using System;
	using System.Text.Json;
	using System.Text.Json.Serialization;

	/// <summary>
	/// Writes the exception of an <see cref="ApiActionResult{T}"/>: its type, message and the whole exception as text
	/// (an exception's members, such as the method that threw, cannot be written as JSON).
	/// </summary>
	internal sealed class ApiExceptionJsonConverter : JsonConverter<Exception>
	{
		public override bool CanConvert(Type typeToConvert) => typeof(Exception).IsAssignableFrom(typeToConvert);

		public override Exception Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			=> throw new NotSupportedException("Exceptions of API results are only written.");

		public override void Write(Utf8JsonWriter writer, Exception value, JsonSerializerOptions options)
		{
			writer.WriteStartObject();
			writer.WriteString(options.PropertyNamingPolicy?.ConvertName("Type") ?? "Type", value.GetType().FullName);
			writer.WriteString(options.PropertyNamingPolicy?.ConvertName("Message") ?? "Message", value.Message);
			writer.WriteString(options.PropertyNamingPolicy?.ConvertName("Stack") ?? "Stack", value.ToString());
			writer.WriteEndObject();
		}
	}
}
