using System;
using System.IO;

namespace TallyConsoleApplication
{
    public static class PathUtil
    {
        /// <summary>
        /// The path of toFile relative to the folder of fromFile, with the separator of this
        /// system; toFile itself when the two share no root.
        /// </summary>
        public static string RelativePathTo(string fromFile, string toFile)
        {
            Uri fromUri = new Uri(Path.GetFullPath(Path.GetDirectoryName(Path.GetFullPath(fromFile)) + Path.DirectorySeparatorChar));
            Uri toUri = new Uri(Path.GetFullPath(toFile));

            if (fromUri.Scheme != toUri.Scheme)
                return toFile;

            string relative = Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString());
            return relative.Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
