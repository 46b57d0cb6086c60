using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Work
{
    public static class HttpExtensions
    {
        /// <summary>
        /// Reads the content in the given encoding, converts it to UTF-8 and returns it as a string
        /// </summary>
        public static async Task<string> ReadAsStringAsync(this HttpContent content, Encoding inputEncoding)
        {
            var inputBuffer = await content.ReadAsByteArrayAsync();
            // Converted to UTF-8, the encoding it is decoded with, so accented and other non-ASCII
            // characters are kept.
            byte[] outputBuffer = Encoding.Convert(inputEncoding, Encoding.UTF8, inputBuffer);
            return Encoding.UTF8.GetString(outputBuffer);
        }

        public static async Task<string> ReadUTF8AsStringAsync(this HttpContent content)
        {
            var str = (await content.ReadAsStringAsync(Encoding.UTF8));
            // Turns the literal escape sequences, as they appear in the text, into the euro sign
            // and an apostrophe.
            return str.Replace("\\u0080", "€").Replace("\\u0092","'");
        }
    }
}
