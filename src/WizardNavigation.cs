using System.Collections.Generic;
using System.IO;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The wizards of the Help menu, read from the *.nav files of the wizards folder, and the
    /// pages a user visits in a wizard.
    /// <para>
    /// A .nav file is plain text with one wizard per line, "title = page":
    /// <code>
    /// # Getting started with a new session
    /// 01-Getting-Started = 01-Getting-Started.html
    /// </code>
    /// Blank lines and lines starting with '#' are skipped. The title is the menu text; a leading
    /// number and '-' sort the wizards and are dropped from the menu ("03-Camera-Setup" shows as
    /// "Camera Setup"). The page is an HTML file, relative to the folder of the .nav file or
    /// rooted. Any other line makes the whole file a parse error, and none of its wizards is kept.
    /// </para>
    /// </summary>
    public class WizardNavigation
    {
        /// <summary>
        /// One wizard: its title and the full path of its first page.
        /// </summary>
        public class WizardEntry
        {
            public string wizardTitle;
            public string wizardHTMLFile;
        }

        /// <summary>
        /// A page visited in a wizard, and the section of it shown (null for the top).
        /// </summary>
        public class WizardHistory
        {
            public string url;
            public string sectionID;

            public WizardHistory(string url, string sectionID)
            {
                this.url = url;
                this.sectionID = sectionID;
            }
        }

        private readonly List<WizardEntry> wizards = new List<WizardEntry>();

        /// <summary>
        /// Adds the wizards of one .nav file to those already read.
        /// </summary>
        public LoadDefinitionResult LoadNavigationDefinition(string navFile)
        {
            if (!File.Exists(navFile))
                return LoadDefinitionResult.FILE_MISSING;

            string folder = Path.GetDirectoryName(Path.GetFullPath(navFile));
            List<WizardEntry> read = new List<WizardEntry>();
            foreach (string rawLine in File.ReadAllLines(navFile))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;

                int separator = line.IndexOf('=');
                string title = (separator > 0) ? line.Substring(0, separator).Trim() : "";
                string page = (separator > 0) ? line.Substring(separator + 1).Trim() : "";
                if (title.Length == 0 || page.Length == 0)
                    return LoadDefinitionResult.PARSE_ERROR;

                read.Add(new WizardEntry { wizardTitle = title, wizardHTMLFile = Path.Combine(folder, page) });
            }

            wizards.AddRange(read);
            return LoadDefinitionResult.OK;
        }

        public List<WizardEntry> GetWizards()
        {
            return new List<WizardEntry>(wizards);
        }
    }
}
