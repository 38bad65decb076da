/*
 * Wraps a Destination for use where a DEsrcdest is expected. Its IOSpec is built from the
 * destination's device output with the tag "ResourceItemOut", its name is the destination's
 * fallback name, and its default evaluation is that IOSpec.
 */
namespace TallyConsoleApplication
{
    public class DEdestination : DEsrcdest
    {
        private Destination _destDefinition;

        public DEdestination(Destination dest)
            : base(new IOSpec(dest.DeviceOutput), "ResourceItemOut")
        {
            _destDefinition = dest;
        }

        public override string Name
        {
            get
            {
                if(_destDefinition != null)
                    return _destDefinition.GetFallbackName();

                return null;
            }
        }

        public override string DefaultEvaluation
        {
            get
            {
                return IOSpec;
            }
        }
    }
}
