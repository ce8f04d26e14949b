/*
 * Holds process-wide settings, a connection string and three folder paths, in static fields with
 * plain get and set properties; nothing is checked or defaulted, so each reads null until a caller
 * assigns it.
 */
using System.Windows.Forms;

namespace iFileCoreBase.Render
{
    public static class Settings
    {
        static string connectionString;
        static string baseTexonomyPath;
        static string uploadedTexonomyPath;
        static string sobjectsPath;
        public static string ConectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        public static string BaseTexonomyPath
        {
            get { return baseTexonomyPath; }
            set { baseTexonomyPath = value; }
        }

        public static string UploadedTexonomyPath
        {
            get { return uploadedTexonomyPath; }
            set { uploadedTexonomyPath = value; }
        }

        public static string SobjectsPath
        {
            get { return sobjectsPath; }
            set { sobjectsPath = value; }
        }
    }
}
