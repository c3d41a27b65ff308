using System.IO;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// The map documents the tests give the GIS server stand-in (stubs/GisServer): tests/GisMaps/*.json,
    /// copied fresh into its data folder (run/gisdata) before each test that reads or edits them.
    /// </summary>
    public static class GisMaps
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        public static readonly string Folder = Path.Combine(Root, "run", "gisdata");

        public static void Put(string mapName)
        {
            Directory.CreateDirectory(Folder);
            File.Copy(Path.Combine(Root, "tests", "GisMaps", mapName + ".json"), Path.Combine(Folder, mapName + ".json"), true);
        }

        /// <summary>The map document as the stand-in keeps it now.</summary>
        public static string Read(string mapName)
        {
            return File.ReadAllText(Path.Combine(Folder, mapName + ".json"));
        }
    }
}
