/*
 * Plain holder pairing a target with its value, both public strings.
 */
namespace TallyConsoleApplication
{
    public class XmlEntensionSourceTargetEntry
    {
        public string target;
        public string value;
    }
}
