/*
 * Thin wrappers over Json.NET. The writers produce indented JSON, either as a string or as UTF-8
 * bytes, and the Parse overloads read a string or UTF-8 bytes back into T, optionally with extra
 * converters. Arrayfy and the byte Parse overloads are a matching pair, so bytes made by one
 * decode with the other.
 */
namespace Pritebex.Remoting {
    using Newtonsoft.Json;
    using System.Text;

    public static class Json {
        public static byte[] Arrayfy(object value) {
            var json = JsonConvert.SerializeObject(value, Formatting.Indented);
            return Encoding.UTF8.GetBytes(json);
        }

        public static string Stringfy(object value) {
            return JsonConvert.SerializeObject(value, Formatting.Indented);
        }

        public static T Parse<T>(string value) {
            return JsonConvert.DeserializeObject<T>(value);
        }

        public static T Parse<T>(byte[] value) {
            var json = Encoding.UTF8.GetString(value);
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static T Parse<T>(byte[] value, params JsonConverter[] converters) {
            var json = Encoding.UTF8.GetString(value);
            return JsonConvert.DeserializeObject<T>(json, converters);
        }
    }
}
