using static TallyConsoleApplication.Communication.UDPProtocol;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// Builds the serialized IVUDP query and command messages (layout in UDPProtocol). A network
    /// command names the unit by its MAC first, because a broadcast command reaches every unit and
    /// each one has to recognise itself.
    /// </summary>
    public static class UDPControlMessages
    {
        /// <summary>
        /// The "who is online" query: a QUERY with no items.
        /// </summary>
        public static byte[] DeviceDiscoveryQuery()
        {
            return new UDPProtocol(MessageClass.QUERY).Serialize();
        }

        public static byte[] SetTSI_ID(TSIConfigureEntry tsi, string newID)
        {
            return NetworkCommand(tsi, Field.UNIT_ID, newID);
        }

        public static byte[] SetTSI_IPAddress(TSIConfigureEntry tsi, string newIP)
        {
            return NetworkCommand(tsi, Field.IP_ADDRESS, newIP);
        }

        public static byte[] SetTSI_SubnetMask(TSIConfigureEntry tsi, string newMask)
        {
            return NetworkCommand(tsi, Field.SUBNET_MASK, newMask);
        }

        public static byte[] SetTSI_Gateway(TSIConfigureEntry tsi, string newGateway)
        {
            return NetworkCommand(tsi, Field.GATEWAY, newGateway);
        }

        public static byte[] SetTSI_AddAttachedTSI(TSIConfigureEntry tsi, NetInfoType attached)
        {
            return NetworkCommand(tsi, Field.NET_INFO, string.Format("{0:X2}:{1:X},{2},{3}",
                attached.FieldInstance, (int)attached.NetType, attached.TSIInterfaceID, attached.TSIIPAddress));
        }

        /// <summary>
        /// An instance with no value after its ':' removes that attached unit.
        /// </summary>
        public static byte[] SetTSI_RemoveAttachedTSI(TSIConfigureEntry tsi, NetInfoType attached)
        {
            return NetworkCommand(tsi, Field.NET_INFO, string.Format("{0:X2}:", attached.FieldInstance));
        }

        public static byte[] SetTSI_SetConfigurationDirectory(string directory)
        {
            return DirectoryCommand(FileControlAction.SELECT, directory);
        }

        public static byte[] SetTSI_RenameConfigurationDirectory(string oldName, string newName)
        {
            return DirectoryCommand(FileControlAction.RENAME, oldName, newName);
        }

        public static byte[] SetTSI_CopyConfigurationDirectory(string sourceDir, string destDir)
        {
            return DirectoryCommand(FileControlAction.COPY, sourceDir, destDir);
        }

        public static byte[] SetTSI_DeleteConfigurationDirectory(string directory)
        {
            return DirectoryCommand(FileControlAction.DELETE, directory);
        }

        private static byte[] NetworkCommand(TSIConfigureEntry tsi, Field field, string value)
        {
            UDPProtocol msg = new UDPProtocol(MessageClass.COMMAND);
            msg.AddItem(Field.MAC_ADDRESS, tsi.MACAddress);
            msg.AddItem(field, value);
            return msg.Serialize();
        }

        private static byte[] DirectoryCommand(FileControlAction action, params string[] names)
        {
            UDPProtocol msg = new UDPProtocol(MessageClass.COMMAND);
            msg.AddItem(Field.FILE_CONTROL, string.Format("{0:X2}{1:X2}", (int)FileControlClass.CONFIG_DIRECTORY, (int)action));
            foreach (string name in names)
                msg.AddItem(Field.DIRECTORY, name);
            return msg.Serialize();
        }
    }
}
