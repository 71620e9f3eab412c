/*
 * Finds a path not yet taken by inserting a counter before the extension. Each candidate is built
 * from the original name, so with report.txt and report(1).txt existing the result is
 * report(2).txt.
 */
using System.IO;

namespace ZenveRix.Utils
{
    internal class StringUtils
    {
        public static string GetUniqueFilename(string inputFilename)
        {
            string result = inputFilename;

            int i = 1;
            while (File.Exists(result))
            {
                string ext = Path.GetExtension(inputFilename);
                string name = Path.GetFileNameWithoutExtension(inputFilename);

                string filename = string.Format("{0}({1}){2}", name, i, ext);

                result = Path.Combine(Path.GetDirectoryName(inputFilename), filename);

                i++;
            }

            return result;
        }
    }
}
