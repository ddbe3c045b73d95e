using System.Text.RegularExpressions;

/// <summary>
/// Turns \uXXXX escapes (as LitJson writes them) back into characters, for logs and error text.
/// </summary>
public static class UnicodeEncoder
{
    public static string Unicode2String(string source)
    {
        return Regex.Replace(source, @"\\u([0-9a-fA-F]{4})", m => ((char)System.Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
    }
}
