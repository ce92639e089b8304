// Stand-in for SFB, the native file dialog plug-in: there is no dialog here, so a panel writes a prompt
// to the console and reads the path as a line. An empty line cancels.
using System;
using System.IO;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        /// <summary>
        /// Gives the chosen path, or an empty array when cancelled.
        /// </summary>
        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            var path = Ask("Open a ." + extension + " file");
            return path.Length > 0 ? new[] { path } : new string[0];
        }

        /// <summary>
        /// Gives the chosen path, or an empty string when cancelled.
        /// </summary>
        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            return Ask("Save " + defaultName + "." + extension + " as");
        }

        /// <summary>
        /// A dialog gives a full path, so a relative one is taken from the working directory.
        /// </summary>
        private static string Ask(string prompt)
        {
            Console.Write(prompt + " (path, empty line cancels): ");
            var line = (Console.ReadLine() ?? string.Empty).Trim();
            return line.Length > 0 ? Path.GetFullPath(line) : line;
        }
    }
}
