/*
 * Runs FinalObjectCreation end to end. The sample filing is zipped among extra folders and a text
 * file, and Settings points the base, upload and output paths at temp folders. The .dev file
 * returned is read back with BinaryFormatter into an EntireObject, whose sections, rows, tuple
 * tables and unit colours are checked. A second zip, whose schemaRef names a schema absent from
 * it, must not render the Balance Sheet section.
 */
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using iFileCoreBase.Render;
using Xunit;

namespace CoreBase.Tests
{
    public class RenderTests
    {
        /// <summary>
        /// Turns a row into strings so that cells of the form "value|unit|footnote" can be
        /// searched.
        /// </summary>
        private static string[] Cells(DataRow row) => row.ItemArray.Select(c => c.ToString()).ToArray();

        [Fact]
        public void RenderingAFilingStoresItsSectionsUnitsAndTuples()
        {
            string work = Sample.TempFolder();
            // The filing sits in one of several folders, beside a file that is not XML.
            Sample.CopyTo(work + "zip/filing");
            // The empty folders and the readme make the renderer look past other entries to find
            // the filing.
            foreach (string folder in new[] { "a", "b", "c", "d", "e" })
                Directory.CreateDirectory(work + "zip/" + folder);
            File.WriteAllText(work + "zip/readme.txt", "Sample filing");
            ZipFile.CreateFromDirectory(work + "zip", work + "filing.zip");
            foreach (string folder in new[] { "base", "uploads", "objects" })
                Directory.CreateDirectory(work + folder);
            // These static paths must be set before CreatFinalObject_GetPath runs.
            Settings.BaseTexonomyPath = work + "base/";
            Settings.UploadedTexonomyPath = work + "uploads/";
            Settings.SobjectsPath = work + "objects/";

            string path = new FinalObjectCreation().CreatFinalObject_GetPath(work + "filing.zip");

            // The output takes the instance file name plus ".dev", inside the objects folder.
            Assert.Equal(work + "objects/sample-instance.xml.dev", path);
            EntireObject result;
            using (FileStream fs = File.OpenRead(path))
                result = (EntireObject)new BinaryFormatter().Deserialize(fs);

            // Pobj can hold null entries, so each lookup skips them.
            PrimeObject balanceSheet = result.Pobj.Single(p => p != null && p.Title == "Balance Sheet");
            DataRow[] rows = balanceSheet.DtText.Rows.Cast<DataRow>().ToArray();
            // Dimension members appear as "label|href" cells.
            Assert.Contains(rows, r => Cells(r).Contains("Retail|" + Sample.Href("RetailMember")));
            string[] cash = Cells(rows.Single(r => r[0].ToString() == "Cash and cash equivalents|" + Sample.Href("Cash")));
            // The 100 fact carries its footnote text after the unit; the 60 fact has an empty
            // footnote part.
            Assert.Contains("100|EUR|Includes deposits", cash);
            Assert.Contains("60|EUR|", cash);
            Assert.Contains("140|EUR|", Cells(rows.Single(r => r[0].ToString() == "Total assets|" + Sample.Href("Assets"))));

            // Each tuple gets a table named by its href, with one column per child href;
            // DirectorName has an empty unit part.
            DataRow director = balanceSheet.DsTuple.Tables[Sample.Href("Director")].Rows.Cast<DataRow>().Single();
            Assert.Equal("Jane Doe|", director[Sample.Href("DirectorName")]);
            Assert.Equal("5000|EUR", director[Sample.Href("DirectorFee")]);

            PrimeObject shares = result.Pobj.Single(p => p != null && p.Title == "Share Capital");
            Assert.Contains(shares.DtText.Rows.Cast<DataRow>(), r => Cells(r).Contains("1000|Shares|"));

            // The first row is the header, then each unit with its colour, in upper case.
            Assert.Equal(new[] { "Unit|Color", "EUR|#000000", "SHARES|#0000FF", "PURE|#800080" },
                result.DtUnit.Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1]));

            // A later filing whose schema is not in its zip is not rendered with the earlier one's.
            File.WriteAllText(work + "zip/filing/sample-instance.xml", File.ReadAllText(work + "zip/filing/sample-instance.xml").Replace("\"sample.xsd\"", "\"other.xsd\""));
            ZipFile.CreateFromDirectory(work + "zip", work + "other.zip");
            // The second filing uploads into a fresh folder.
            Settings.UploadedTexonomyPath = work + "second/";
            using (FileStream fs = File.OpenRead(new FinalObjectCreation().CreatFinalObject_GetPath(work + "other.zip")))
                result = (EntireObject)new BinaryFormatter().Deserialize(fs);
            // No Balance Sheet section appears, so the first filing's taxonomy was not used.
            Assert.DoesNotContain(result.Pobj, p => p != null && p.Title == "Balance Sheet");
        }
    }
}
