using System.Collections.Generic;
using System.IO;

public partial class Localizer
{
    private static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>();

    /// <summary>
    /// Reads the folder's lang.text: one key=value a line
    /// </summary>
    public static void LoadDict(string folder)
    {
        // Keys and values are trimmed, a repeated key keeps its last value, and entries from
        // earlier calls stay. A missing file throws.
        foreach (string line in File.ReadAllLines(Path.Combine(folder, "lang.text")))
        {
            int separator = line.IndexOf('=');
            // Lines with no '=' or starting with '=' are skipped; the value may itself hold
            // further '='.
            if (separator > 0)
                s_Strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
        }
    }

    /// <summary>
    /// The text of the key, or the key itself when it has none
    /// </summary>
    public static string LOC(string key)
    {
        return s_Strings.TryGetValue(key, out string text) ? text : key;
    }
}
