using System;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Builds and reads the keys (TreeNode.Name) of the tree nodes that stand for model objects.
    /// <para>
    /// Key format: tree + "|" + source + "|" + destNodeName, e.g.
    /// "Inputs&amp;Outputs|ResourceItemIn|SW1::In3[2]". The tree and source are fixed words without
    /// '|', so Read splits at the first two '|' only and the object name may hold any character,
    /// ':', ' ' and '|' included. A key without two '|' (a fixed node such as "PortsNode") reads
    /// with source and destNodeName null.
    /// </para>
    /// The sources (nodeType) are also the object types stored with expression parameters
    /// (InputParameter.objectType, saved as node_type); ConvertToDragDropType and
    /// ConvertFromDragDropType map them to and from the drag-drop kinds.
    /// </summary>
    public static class NodeName
    {
        private const char Separator = '|';

        /// <summary>
        /// The sources of the tree nodes; each name is the source string itself.
        /// </summary>
        public enum nodeType
        {
            ResourceItemIn,
            ResourceItemOut,
            Destination,
            Source,
            Signal,
            InputDefinition,
            GPIInput,
            GPI,
            GPIOUT,
            CPanelLED,
            UMDExpression,
            GPIExpression,
            RCPLEDExpression,
            OutputControlExpression,
            GlobalExpression,
            TallyArea,
            TallyType,
            TallyMapInputs,
            RCPButtonGroups,
            RCPButtonGroupProperties,
            RCPMacro,
            RCPDevice,
            UMD,
            PortsSWR,
            PortsRTR,
            PortsUMD,
            PortsGPI,
            PortsCPanel
        }

        public struct NodeNameStruct
        {
            public string source;
            public string destNodeName;
        }

        /// <summary>
        /// The drag-drop kind of a source that names none (a device header, a built-in parameter
        /// object): GenerateTargetObject builds nothing for it.
        /// </summary>
        public const DragDropObjectType NoDragDropType = (DragDropObjectType)(-1);

        // The drag-drop kind of each source that can be dropped; the two lists run in step.
        private static readonly string[] _dragDropSources = {
            "Source", "InputDefinition", "ResourceItemIn", "Destination", "Signal", "ResourceItemOut",
            "GPIInput", "TallyArea", "TallyMapInputs", "TallyType", "UMD", "RCPButtonGroups",
            "RCPLEDExpression", "UMDExpression", "GPIExpression", "OutputControlExpression", "RCPDevice",
            "RCPMacro", "GlobalExpression", "CPanelLED", "GPIOUT", "Parallel4211Device",
            "Parallel4212Device", "PortsUMD", "PortsSWR", "PortsRTR", "PortsGPI", "PortsCPanel" };
        private static readonly DragDropObjectType[] _dragDropTypes = {
            DragDropObjectType.SOURCE, DragDropObjectType.INPUT_DEVICE_DEFINITION, DragDropObjectType.RESOURCE_IN_IOSPEC,
            DragDropObjectType.DESTINATION, DragDropObjectType.SIGNAL, DragDropObjectType.RESOURCE_OUT_IOSPEC,
            DragDropObjectType.GPI_INPUTS, DragDropObjectType.TALLY_AREA, DragDropObjectType.TALLY_MAP_INPUTS,
            DragDropObjectType.TALLY_TYPE, DragDropObjectType.DISPLAY_UNIT, DragDropObjectType.RCP_BUTTON_GROUP,
            DragDropObjectType.LED_EXPRESSION, DragDropObjectType.UMD_EXPRESSION, DragDropObjectType.GPI_EXPRESSION,
            DragDropObjectType.OUTPUT_CTL_EXPRESSION, DragDropObjectType.RCP_DEVICE, DragDropObjectType.RCP_MACRO,
            DragDropObjectType.SUBROUTINE, DragDropObjectType.LED_OUTPUTS, DragDropObjectType.GPI_OUTPUTS,
            DragDropObjectType.PARALLEL_4211_DEVICE, DragDropObjectType.PARALLEL_4212_DEVICE,
            DragDropObjectType.UMD_DEVICE_PORT, DragDropObjectType.SWITCHER_DEVICE_PORT,
            DragDropObjectType.ROUTER_DEVICE_PORT, DragDropObjectType.GPI_DEVICE_PORT, DragDropObjectType.CPANEL_DEVICE_PORT };

        public static string Generate(string tree, string source, string destNodeName)
        {
            return tree + Separator + source + Separator + destNodeName;
        }

        public static NodeNameStruct Read(string nodeName)
        {
            NodeNameStruct ns = new NodeNameStruct();
            if (nodeName != null)
            {
                int n1 = nodeName.IndexOf(Separator);
                int n2 = (n1 > 0) ? nodeName.IndexOf(Separator, n1 + 1) : -1;
                if (n2 > n1 + 1)
                {
                    ns.source = nodeName.Substring(n1 + 1, n2 - n1 - 1);
                    ns.destNodeName = nodeName.Substring(n2 + 1);
                }
            }
            return ns;
        }

        /// <summary>
        /// The source name of a drag-drop kind ("Destination" for DESTINATION, ...).
        /// </summary>
        public static string ConvertFromDragDropType(DragDropObjectType type)
        {
            int i = Array.IndexOf(_dragDropTypes, type);
            return (i >= 0) ? _dragDropSources[i] : null;
        }

        /// <summary>
        /// The drag-drop kind of a source name, or NoDragDropType for a source that names none.
        /// </summary>
        public static DragDropObjectType ConvertToDragDropType(string source)
        {
            int i = Array.IndexOf(_dragDropSources, source);
            return (i >= 0) ? _dragDropTypes[i] : NoDragDropType;
        }
    }
}
