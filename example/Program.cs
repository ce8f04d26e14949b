using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using iFileCoreBase.Render;

namespace Example
{
    /// <summary>
    /// Renders a zipped XBRL filing (an instance with its taxonomy) and prints the sections, tuple
    /// tables and unit legend that the library stored. App.config holds the legend's colours.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("Usage: Example <filing.zip> <work folder>");
                return 1;
            }
            string work = Path.GetFullPath(args[1]) + "/";
            Settings.BaseTexonomyPath = work + "base/";
            Settings.UploadedTexonomyPath = work + "uploads/";
            Settings.SobjectsPath = work + "objects/";
            foreach (string folder in new[] { Settings.BaseTexonomyPath, Settings.UploadedTexonomyPath, Settings.SobjectsPath })
                Directory.CreateDirectory(folder);

            string path = new FinalObjectCreation().CreatFinalObject_GetPath(Path.GetFullPath(args[0]));
            EntireObject result;
            using (FileStream fs = File.OpenRead(path))
                result = (EntireObject)new BinaryFormatter().Deserialize(fs);

            foreach (PrimeObject section in result.Pobj)
            {
                // A section whose table came out empty leaves a blank slot: no title, no table.
                if (section == null || section.DtText == null)
                    continue;
                Console.WriteLine();
                Console.WriteLine("== " + section.Title + " (" + section.RoleUri + ")");
                Print(section.DtText);
                foreach (DataTable tuples in section.DsTuple.Tables)
                {
                    Console.WriteLine("-- tuple " + tuples.TableName);
                    Print(tuples);
                }
            }
            Console.WriteLine();
            Console.WriteLine("== Units");
            Print(result.DtUnit);
            return 0;
        }

        static void Print(DataTable table)
        {
            foreach (DataRow row in table.Rows)
                Console.WriteLine(string.Join(" ; ", row.ItemArray));
        }
    }
}
