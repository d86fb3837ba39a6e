/// <summary>
/// Decodes Base64 text holding UTF-16 little-endian bytes; malformed input throws FormatException.
/// </summary>
internal class TextUtil
{
    internal static string DecodeBase64Unicode(string value)
    {
        byte[] bytes = System.Convert.FromBase64String(value);
        string result = System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
        return result;
    }
}
