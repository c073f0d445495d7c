// Stand-in for the cash-register host's plug-in API (PluginManager), which the host program
// provides to its plug-ins. Here it is a plain key/value configuration store kept in a UTF-8 text
// file, one "key=value" line per entry. The file is named by the environment variable
// QUAVAVIK_CONFIG; without it, QuavaVik/config.txt in the user's application data folder is used.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace QuavaVik
{
    public static class PluginManager
    {
        // The key under which SetConfigReceiptLayoutFile keeps the receipt layout file name.
        private const string ReceiptLayoutFileKey = "BonDruck.Formular";

        public static string GetConfig(string key)
        {
            string value;
            return Load().TryGetValue(key, out value) ? value : string.Empty;
        }

        public static int GetConfigInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetConfig(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static bool GetConfigBool(string key)
        {
            bool value;
            return bool.TryParse(GetConfig(key), out value) && value;
        }

        public static void SetConfig(string key, string value)
        {
            Dictionary<string, string> config = Load();
            config[key] = value ?? string.Empty;
            Save(config);
        }

        public static void SetConfig(string key, bool value)
        {
            SetConfig(key, value ? "True" : "False");
        }

        public static void SetConfig(string key, int value)
        {
            SetConfig(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetConfigReceiptLayoutFile(string fileName)
        {
            SetConfig(ReceiptLayoutFileKey, fileName);
        }

        private static string ConfigPath()
        {
            string path = Environment.GetEnvironmentVariable("QUAVAVIK_CONFIG");
            if (!string.IsNullOrEmpty(path))
                return path;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuavaVik", "config.txt");
        }

        private static Dictionary<string, string> Load()
        {
            var config = new Dictionary<string, string>(StringComparer.Ordinal);
            string path = ConfigPath();
            if (!File.Exists(path))
                return config;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                int separator = FindSeparator(line);
                if (separator < 0)
                    continue;
                config[Unescape(line.Substring(0, separator))] = Unescape(line.Substring(separator + 1));
            }
            return config;
        }

        private static void Save(Dictionary<string, string> config)
        {
            string path = ConfigPath();
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            var text = new StringBuilder();
            foreach (KeyValuePair<string, string> entry in config)
                text.Append(Escape(entry.Key)).Append('=').Append(Escape(entry.Value)).Append('\n');
            File.WriteAllText(path, text.ToString(), new UTF8Encoding(false));
        }

        // The first '=' that is not escaped with a backslash.
        private static int FindSeparator(string line)
        {
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '\\')
                    i++;
                else if (line[i] == '=')
                    return i;
            }
            return -1;
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("=", "\\=").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string text)
        {
            var result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != '\\' || i + 1 == text.Length)
                {
                    result.Append(text[i]);
                    continue;
                }
                char next = text[++i];
                result.Append(next == 'n' ? '\n' : next == 'r' ? '\r' : next);
            }
            return result.ToString();
        }
    }
}
