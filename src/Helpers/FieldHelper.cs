using System.Text;

namespace CyvaVel.Blazor.Client.Helpers
{
    public static class FieldHelper
    {
        /// <summary>
        /// Base64 of the text's UTF-8 bytes; null or empty text gives empty text.
        /// </summary>
        public static string EncodeBase64(string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// The text back from its Base64; null or empty gives empty text.
        /// </summary>
        public static string DecodeBase64(string base64)
        {
            return string.IsNullOrEmpty(base64) ? string.Empty : Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
