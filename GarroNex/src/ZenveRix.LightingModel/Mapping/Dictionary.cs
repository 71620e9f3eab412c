using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;

namespace ZenveRix.LightingModel.Mapping
{
    /// <summary>
    /// Словарь маппинга помещений (имя помещения -> код) и цветовые шкалы.
    /// Формат словаря: одна пара на строку, "имя помещения;код", пустые строки пропускаются.
    /// Пример:
    ///     Кухня;KITCHEN
    ///     Жилая комната;LIVING
    /// Пробелы по краям имени и кода отбрасываются; пустые имя или код, а также строка без ';'
    /// или с несколькими ';' делают словарь недействительным.
    /// </summary>
    public static class Dictionary
    {
        /// <summary>
        /// Replaced as a whole only after a successful Parse, so lookups never see a partly read
        /// dictionary.
        /// </summary>
        private static Dictionary<string, string> m_Codes = new Dictionary<string, string>();

        /// <summary>
        /// Текст используемого словаря.
        /// </summary>
        public static string Content { get; private set; } = string.Empty;

        /// <summary>
        /// Цвет корректно сопоставленных помещений (задается LoadMapScale).
        /// </summary>
        public static Color ColorValid { get; private set; }

        /// <summary>
        /// Цвет несопоставленных помещений (задается LoadMapScale).
        /// </summary>
        public static Color ColorInvalid { get; private set; }

        /// <summary>
        /// Загрузить словарь из файла. При неудаче используемый словарь не меняется.
        /// </summary>
        public static bool Read(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }

            // Exceptions from reading the file are not caught here and reach the caller.
            return Parse(File.ReadAllText(path));
        }

        /// <summary>
        /// Разобрать текст словаря. При успехе он становится используемым словарем.
        /// </summary>
        public static bool Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            Dictionary<string, string> codes = new Dictionary<string, string>();
            // All three line endings are accepted. "\r\n" is listed first so that a Windows line
            // break counts as one separator.
            foreach (string line in text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None))
            {
                // Blank or whitespace-only lines are skipped wherever they appear.
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                string[] pair = line.Split(';');
                // "Кухня" (no ';') gives one part and "a;b;c" gives three. Either case rejects the
                // whole text, not just that line.
                if (pair.Length != 2)
                {
                    return false;
                }

                string name = pair[0].Trim();
                string code = pair[1].Trim();
                // Names are stored trimmed and GetCode trims its argument, so " Кухня " finds
                // "Кухня". Matching stays case-sensitive.
                if (name.Length == 0 || code.Length == 0)
                {
                    return false;
                }

                // A repeated name is not an error: the last line wins.
                codes[name] = code;
            }

            if (codes.Count == 0)
            {
                return false;
            }

            // Both are assigned only here, after every line has passed, so a failure anywhere
            // keeps the previous dictionary and Content.
            m_Codes = codes;
            Content = text;
            return true;
        }

        /// <summary>
        /// Код помещения по его имени; пустая строка, если его нет в словаре.
        /// </summary>
        public static string GetCode(string name)
        {
            string code;
            if (name != null && m_Codes.TryGetValue(name.Trim(), out code))
            {
                return code;
            }

            return string.Empty;
        }

        /// <summary>
        /// Шкала диффузного отражения: нижняя граница полосы -> (цвет, альфа 0..255), по возрастанию.
        /// </summary>
        public static Dictionary<double, Tuple<Color, int>> LoadDiffuseScale()
        {
            // A new instance is built on every call, so callers may change it freely. The color
            // bar places its stops in enumeration order, so keep the keys ascending.
            return new Dictionary<double, Tuple<Color, int>>
            {
                { 0.0, Tuple.Create(new Color(0, 0, 255), 100) },
                { 0.2, Tuple.Create(new Color(0, 255, 255), 100) },
                { 0.4, Tuple.Create(new Color(0, 255, 0), 100) },
                { 0.6, Tuple.Create(new Color(255, 255, 0), 100) },
                { 0.8, Tuple.Create(new Color(255, 0, 0), 100) },
            };
        }

        /// <summary>
        /// Шкала направленного отражения: нижняя граница полосы -> (цвет, альфа 0..255), по возрастанию.
        /// </summary>
        public static Dictionary<double, Tuple<Color, int>> LoadDirectScale()
        {
            return new Dictionary<double, Tuple<Color, int>>
            {
                { 0.0, Tuple.Create(new Color(64, 0, 128), 100) },
                { 0.25, Tuple.Create(new Color(128, 0, 192), 100) },
                { 0.5, Tuple.Create(new Color(255, 0, 255), 100) },
                { 0.75, Tuple.Create(new Color(255, 192, 255), 100) },
            };
        }

        /// <summary>
        /// Шкала маппинга: 0 -> несопоставленные, 1 -> сопоставленные. Задает ColorValid и ColorInvalid.
        /// </summary>
        public static Dictionary<double, Tuple<Color, int>> LoadMapScale()
        {
            // Side effect: both properties stay null until this runs, so callers must call it
            // before reading them.
            ColorValid = new Color(0, 255, 0);
            ColorInvalid = new Color(255, 0, 0);

            return new Dictionary<double, Tuple<Color, int>>
            {
                { 0.0, Tuple.Create(ColorInvalid, 100) },
                { 1.0, Tuple.Create(ColorValid, 100) },
            };
        }
    }
}
