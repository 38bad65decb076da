/*
 * Wraps an InputDefinition for use where a DEsrcdest is expected. Its IOSpec is built from the
 * definition's device input with the tag "ResourceItemIn", its name is the definition's fallback
 * name, and its default evaluation is that IOSpec.
 */
namespace TallyConsoleApplication
{
    public class DEinputdefinition : DEsrcdest
    {
        private InputDefinition _inputDefinition;

        public DEinputdefinition(InputDefinition inputDefinition)
            : base(new IOSpec(inputDefinition.DeviceInput), "ResourceItemIn")
        {
            _inputDefinition = inputDefinition;
        }

        private string GetFallbackName()
        {
            return _inputDefinition.Name;
        }

        public override string Name
        {
            get
            {
                if(_inputDefinition != null)
                    return _inputDefinition.GetFallbackName();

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
