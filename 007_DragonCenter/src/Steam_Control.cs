/*
 * Collects the installed Steam games by scanning manifest files line by line with one key/value
 * pattern. Steam's folder always comes first in the library list; then each existing folder from
 * libraryfolders.vdf is added once. Every library's steamapps folder is then searched for
 * appmanifest files. A manifest yields a game only if it has both an appid and a name. The
 * finished list replaces SteamGameList in one assignment.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Dragon_Center
{
    /// <summary>
    /// The Steam games installed on this PC, read from Steam's own manifest files
    /// (steamapps\appmanifest_*.acf in Steam's folder and in each library that
    /// steamapps\libraryfolders.vdf names).
    /// </summary>
    public static class Steam_Control
    {
        public class SteamGame
        {
            public string GameName { get; set; }
            public string GameId { get; set; }
        }

        /// <summary>
        /// If the registry value is missing or not a string, the default install folder is used
        /// instead.
        /// </summary>
        public static string SteamPath = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Valve\Steam", "SteamPath", null) as string
            ?? @"C:\Program Files (x86)\Steam";

        public static List<SteamGame> SteamGameList = new List<SteamGame>();

        /// <summary>
        /// Matches only lines holding exactly two quoted tokens, a key and a value. Lines with a
        /// lone key that opens a block, or with braces, fail the match and are skipped.
        /// </summary>
        static readonly Regex keyValue = new Regex("^\\s*\"([^\"]+)\"\\s+\"(.*)\"\\s*$");

        public static void getSteamGameInfo()
        {
            List<string> libraries = new List<string> { SteamPath };
            string libraryFile = Path.Combine(SteamPath, "steamapps", "libraryfolders.vdf");
            if (File.Exists(libraryFile))
            {
                foreach (string line in File.ReadAllLines(libraryFile))
                {
                    Match m = keyValue.Match(line);
                    // Older files list the libraries as "1", "2", ...; newer ones as "path".
                    if (m.Success && (m.Groups[1].Value == "path" || char.IsDigit(m.Groups[1].Value[0])))
                    {
                        // VDF text escapes backslashes, so "D:\\Games" in the file becomes
                        // D:\Games here.
                        string library = m.Groups[2].Value.Replace("\\\\", "\\");
                        // Duplicates are dropped by exact string comparison.
                        if (Directory.Exists(library) && !libraries.Contains(library))
                            libraries.Add(library);
                    }
                }
            }

            List<SteamGame> games = new List<SteamGame>();
            foreach (string library in libraries)
            {
                string apps = Path.Combine(library, "steamapps");
                if (!Directory.Exists(apps))
                    continue;
                foreach (string manifest in Directory.GetFiles(apps, "appmanifest_*.acf"))
                {
                    string id = null, name = null;
                    foreach (string line in File.ReadAllLines(manifest))
                    {
                        Match m = keyValue.Match(line);
                        // The first appid and the first name in the file win; later keys with the
                        // same name are ignored.
                        if (m.Success && m.Groups[1].Value == "appid" && id == null)
                            id = m.Groups[2].Value;
                        else if (m.Success && m.Groups[1].Value == "name" && name == null)
                            name = m.Groups[2].Value;
                    }
                    if (id != null && name != null)
                        games.Add(new SteamGame { GameName = name, GameId = id });
                }
            }
            // The new list is built apart and swapped in at the end, so SteamGameList never holds
            // a half-filled list.
            SteamGameList = games;
        }
    }
}
