using System;
using System.Text;

namespace Common.Helper.Extention
{
    public static class StringExtention
    {
        public static string Base64Decode(this string value) => Encoding.UTF8.GetString(Convert.FromBase64String(value));

        public static bool IsNullOrEmpties(this string value) => string.IsNullOrWhiteSpace(value);

        /// <summary>
        /// The enum value for a number or a name, or null when the value is null or names no member.
        /// </summary>
        public static T? ToEnumOrNull<T>(this object value) where T : struct, System.Enum
        {
            if (value == null)
                return null;
            if (System.Enum.TryParse(value.ToString(), true, out T result) && System.Enum.IsDefined(typeof(T), result))
                return result;
            return null;
        }
    }
}
