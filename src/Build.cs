/*
 * Holds the build number and date as compile-time constants.
 */
namespace TallyConsoleApplication
{
    class Build
    {
        public const int BUILD_NUMBER = 647;
        public const string BUILD_DATE = "01-11-2018";
    }
}
