/*
 * Holds fixed sizes for the card's directory, file names and key records, and shortens file and
 * certificate names to the 32-character name limit.
 */
namespace SafeKeeper.Dir
{
    /// <summary>
    /// Statics values for managing file on card
    /// </summary>
    public static class File
    {
        public const int DirSize = 14384;
        public const byte DirFiles = 2; // size 7192
        public const byte FileNameSize = 32;
        public const int FileCertDirSize = 4096;
        public const int PrivateKeyEFLength = 1344;
        public const int PublicKeyEFLength = 640;
        public const int PrivateKeyRecordLength = 64;
        public const int PublicKeyRecordLength = 128;
        public const byte DF_File = 0;
        public const byte DF_Cert = 1;

        public static string ResizeName(string filename)
        {
            string file = System.IO.Path.GetFileName(filename);

            if (file.Length > 32)
            {
                int index = file.IndexOf('.');
                // With no dot, or an extension longer than 32 characters, the name is simply cut
                // to its first 32 characters.
                if (index < 0 || file.Length - index > 32)
                {
                    return file.Substring(0, 32);
                }

                string file_name = file.Substring(0, index);
                string file_ext = file.Substring(index);

                // The base name is trimmed so the extension fits, e.g. a 40-character name ending
                // ".txt" keeps 28 base characters plus ".txt".
                file = file_name.Substring(0, 32 - file_ext.Length) + file_ext;
            }

            return file;
        }

        public static string ResizeCertName(string certname)
        {
            string Name = System.IO.Path.GetFileName(certname);

            if (Name.Length > 32)
            {
                // Splits the full input, not the stripped name, and keeps its first
                // comma-separated part minus the first three characters.
                Name = certname.Split(',')[0].Substring(3);

                if (Name.Length > 32)
                {
                    Name = Name.Substring(0, 32);
                }
            }

            // Runs for every name, so the result can end up shorter than 32.
            Name = Name.Replace("ñ", "");

            return Name;

        }

    }
 
 
}
