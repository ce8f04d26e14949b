using System;
using System.IO;
using iFileCoreBase.Manage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CoreBase.Tests
{
    /// <summary>
    /// Paths of the sample taxonomy and instance kept with the tests, and a loader for them. The
    /// library keeps the loaded taxonomy in static fields, so the tests run one at a time.
    /// </summary>
    internal static class Sample
    {
        public const string Ns = "http://example.com/sample";
        public const string BalanceSheet = "http://example.com/role/BalanceSheet";
        public const string Shares = "http://example.com/role/Shares";

        public static string Folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data") + "/";
        public static string Entry => Folder + "sample.xsd";
        public static string Instance => Folder + "sample-instance.xml";

        public static string Href(string name) => "sample.xsd#smp_" + name;

        /// <summary>
        /// A new empty folder under the system temp folder, with a trailing separator as the
        /// loader expects of its download folder.
        /// </summary>
        public static string TempFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "corebase-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Copies the sample taxonomy and instance into the given folder.
        /// </summary>
        public static void CopyTo(string folder)
        {
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Folder))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        }

        public static void Load()
        {
            new TaxonomyLoading(TempFolder(), null, null).LoadEntireTaxonomy(Entry, true, true);
        }
    }
}
