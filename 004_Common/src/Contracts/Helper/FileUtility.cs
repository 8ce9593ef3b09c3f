using LANTENOR.IDBAnalyzer.Contracts.Enums;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;

namespace LANTENOR.IDBAnalyzer.Contracts.Helper
{
    public static class FileUtility
    {
        public static bool IsDirectory(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        /// <param name="extension">the extension in upper case, with its dot (".SAV")</param>
        public static bool DirContainsFileExtension(string directory, string extension)
        {
            foreach (string file in Directory.GetFiles(directory))
            {
                if (Path.GetExtension(file).ToUpper() == extension)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the files whose name fits the pattern, ignoring case: a pattern that starts with "." is an extension,
        /// and "_" stands for any characters (the country in "ASG_M7.sav").
        /// </summary>
        public static StringCollection SearchDirectory(string directory, string pattern, bool recursive, SearchResult result)
        {
            StringCollection files = new StringCollection();
            string expression = (pattern.StartsWith(".") ? ".*" : string.Empty) + Regex.Escape(pattern).Replace("_", ".*");
            Regex regex = new Regex("^" + expression + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

            string[] paths = Directory.GetFiles(directory, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            Array.Sort(paths, StringComparer.OrdinalIgnoreCase);
            foreach (string path in paths)
            {
                string filename = Path.GetFileName(path);
                if (!regex.IsMatch(filename))
                {
                    continue;
                }

                string name = Path.GetFileNameWithoutExtension(path);
                switch (result)
                {
                    case SearchResult.Filename:
                        files.Add(filename);
                        break;
                    case SearchResult.FilenameWithoutExtensions:
                        files.Add(name);
                        break;
                    case SearchResult.Path:
                        files.Add(path);
                        break;
                    case SearchResult.Filename8digitsWithoutExtensions:
                        files.Add(name.Length > 8 ? name.Substring(0, 8) : name);
                        break;
                }
            }
            return files;
        }

        /// <summary>
        /// True if the file name is not empty and holds no character that a file name can't have.
        /// </summary>
        public static bool CheckFilename(string filename)
        {
            return !string.IsNullOrEmpty(filename) && filename.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
    }
}
