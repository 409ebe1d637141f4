/*
 * Tests three helpers from the Dragon_Center and KeyboardCodeProcess namespaces: scan-code
 * conversion between set 1 and set 2, a Levenshtein similarity score, and discovery of installed
 * Steam games from manifest files under a temporary folder. The Steam tests drive static state,
 * setting Steam_Control.SteamPath before calling getSteamGameInfo and then reading SteamGameList.
 */
using System;
using System.IO;
using System.Linq;
using Dragon_Center;
using KeyboardCodeProcess;
using Xunit;

namespace Tests.DragonCenter
{
    public class ScanCodeConverterTests
    {
        [Fact]
        public void ConvertsBothWaysIncludingPrefixedCodes()
        {
            ScanCodeConverter scc = new ScanCodeConverter();
            Assert.Equal(28u, scc.GetSet2FromSet1(0x1E));
            Assert.Equal(0x1Eu, scc.GetSet1FromSet2(28));
            // A set 1 code with the 0xE0 prefix must map to a non-zero set 2 code and convert back
            // to the same value.
            uint set2 = scc.GetSet2FromSet1(0xE05B);
            Assert.NotEqual(0u, set2);
            Assert.Equal(0xE05Bu, scc.GetSet1FromSet2(set2));
        }

        [Fact]
        public void UnknownCodeGivesZero()
        {
            ScanCodeConverter scc = new ScanCodeConverter();
            // Zero is the result for a code missing from the table, in either direction.
            Assert.Equal(0u, scc.GetSet2FromSet1(0xE0FE));
            Assert.Equal(0u, scc.GetSet1FromSet2(0xFFFF));
        }
    }

    public class LevenshteinDistanceTests
    {
        [Fact]
        public void ScoresSimilarityBetweenZeroAndOne()
        {
            Levenshtein_Distance ld = new Levenshtein_Distance();
            // kitten and sitting are 3 edits apart and the longer word has 7 letters, so 1 - 3/7
            // rounds to 0.5714.
            Assert.Equal(0.5714m, Math.Round(ld.LevenshteinDistancePercent("kitten", "sitting"), 4));
            Assert.Equal(1m, ld.LevenshteinDistancePercent("open steam", "open steam"));
            // Two empty strings count as identical, while an empty string against a non-empty one
            // scores zero.
            Assert.Equal(1m, ld.LevenshteinDistancePercent("", ""));
            Assert.Equal(0m, ld.LevenshteinDistancePercent("", "mute"));
        }
    }

    public class SteamControlTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance keeps the fixtures apart, and Dispose removes it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "steam-" + Guid.NewGuid().ToString("N"));

        private static void Manifest(string library, string id, string body)
        {
            Directory.CreateDirectory(Path.Combine(library, "steamapps"));
            // Wraps the given key/value lines in an AppState block, as in a Steam
            // appmanifest_<id>.acf file.
            File.WriteAllText(Path.Combine(library, "steamapps", "appmanifest_" + id + ".acf"), "\"AppState\"\n{\n" + body + "}\n");
        }

        [Fact]
        public void ListsGamesOfSteamAndItsLibraries()
        {
            string steam = Path.Combine(root, "Steam"), library = Path.Combine(root, "Library");
            // The nested UserConfig block carries a second name, and the expected list keeps the
            // top-level "Dota 2".
            Manifest(steam, "570", "\t\"appid\"\t\t\"570\"\n\t\"name\"\t\t\"Dota 2\"\n\t\"UserConfig\"\n\t{\n\t\t\"name\"\t\t\"other\"\n\t}\n");
            // A manifest with no name is left out of the expected list.
            Manifest(steam, "1", "\t\"appid\"\t\t\"1\"\n");
            Manifest(library, "620", "\t\"appid\"\t\t\"620\"\n\t\"name\"\t\t\"Portal 2\"\n");
            File.WriteAllText(Path.Combine(steam, "steamapps", "libraryfolders.vdf"),
                "\"libraryfolders\"\n{\n\t\"1\"\n\t{\n\t\t\"path\"\t\t\"" + library.Replace("\\", "\\\\") + "\"\n\t\t\"apps\"\n\t\t{\n\t\t\t\"620\"\t\t\"1024\"\n\t\t}\n\t}\n}\n");
            Steam_Control.SteamPath = steam;

            Steam_Control.getSteamGameInfo();

            // Sorting makes the comparison independent of the order in which manifests are found.
            Assert.Equal(new[] { "570=Dota 2", "620=Portal 2" },
                Steam_Control.SteamGameList.Select(g => g.GameId + "=" + g.GameName).OrderBy(s => s).ToArray());
        }

        [Fact]
        public void NoSteamFolderGivesEmptyList()
        {
            Steam_Control.SteamPath = Path.Combine(root, "missing");
            Steam_Control.getSteamGameInfo();
            Assert.Empty(Steam_Control.SteamGameList);
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }
    }
}
