/*
 * Looks for lang.text beside the running assembly and then in its LANG subfolder, and passes the
 * folder where it was found to LoadDict. Returns false without loading when neither location has
 * the file.
 */
using System.IO;

public partial class Localizer
{
    public static bool Init()
    {
        string dictionaryPath = null;
        string filePath = null;

        // create path to dictionary
        string locationPath = Path.GetDirectoryName(typeof(Localizer).Assembly.Location);
        filePath = Path.Combine(locationPath, "lang.text");

        // load saved dictionary if file exist
        if (File.Exists(filePath))
        {
            LoadDict(locationPath);
            return true;
        }

        // The assembly's own folder takes priority, so a file there shadows one in LANG.
        dictionaryPath = Path.Combine(locationPath, "LANG");
        filePath = Path.Combine(dictionaryPath, "lang.text");
        if (File.Exists(filePath))
        {
            LoadDict(dictionaryPath);
            return true;
        }
        return false;
    }
}
