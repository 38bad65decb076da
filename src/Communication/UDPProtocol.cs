using System;
using System.IO;
using System.Text;

namespace TallyConsoleApplication.Communication
{
    /// <summary>
    /// One message of the TSI query protocol ("IVUDP"), spoken on UDP 10021 and on TCP 10023.
    /// This file is the one definition of the layout; the stand-in TSI (stubs/TsiStandIn) compiles
    /// this same file.
    ///
    /// Frame: the 5 ASCII bytes "IVUDP", a version byte (VERSION), a MessageClass byte, the length
    /// of controlData as 2 bytes big-endian, then controlData.
    ///
    /// controlData is a run of NUL-terminated items "CC:value": two hex digits of field code
    /// (Field), a ':' and the value text. A field may repeat (0x10, 0x12, 0x13, 0x15).
    /// - A query (QUERY) carries no items; the unit answers with a QUERY_REPLY holding 0x02 (unit
    ///   type, "TSI..."), 0x06, 0x08, 0x09, 0x0D, 0x0F, 0x11 (free then total bytes, 8 hex digits
    ///   each), 0x12 per backup file "CCAA-SS" (FileControlClass, FileControlAction and
    ///   FileControlActionValidateStatus, 2 hex digits each), 0x13 per backup file "SS" +
    ///   name (ConfigStatus), and 0x16 (origin IP, equal to 0x06).
    /// - A network command (COMMAND) names its target by its first item, 0x0D (MAC), then carries
    ///   the field to set: 0x0F unit ID, 0x06 IP, 0x08 mask, 0x09 gateway, or 0x10 "NN:type,id,ip"
    ///   to add attached unit NN ("NN:" removes it). A configuration-directory command carries 0x12
    ///   "CCAA" (CONFIG_DIRECTORY and the action) and the directory names as 0x15 items.
    /// </summary>
    public class UDPProtocol
    {
        public const string HEADER = "IVUDP";
        public const byte VERSION = 1;
        public const int HEADER_LENGTH = 9;

        public enum MessageClass
        {
            QUERY = 0,
            QUERY_REPLY = 1,
            COMMAND = 2,
            NOTIFICATION = 3
        }

        /// <summary>
        /// Field codes of the control data items.
        /// </summary>
        public enum Field
        {
            UNIT_TYPE = 0x02,
            IP_ADDRESS = 0x06,
            SUBNET_MASK = 0x08,
            GATEWAY = 0x09,
            MAC_ADDRESS = 0x0D,
            UNIT_ID = 0x0F,
            NET_INFO = 0x10,
            DISK_SPACE = 0x11,
            FILE_CONTROL = 0x12,
            CONFIG_STATUS = 0x13,
            DIRECTORY = 0x15,
            ORIGIN_IP = 0x16
        }

        public enum FileControlClass
        {
            NONE = 0,
            CONSOLE_BACKUP = 1,
            CONSOLE_MULTI_FILE_BACKUP = 2,
            CONFIG_DIRECTORY = 3
        }

        public enum FileControlAction
        {
            NONE = 0,
            VALIDATE = 1,
            SELECT = 2,
            RENAME = 3,
            COPY = 4,
            DELETE = 5
        }

        /// <summary>
        /// Only FILE_OK counts as a valid backup file.
        /// </summary>
        public enum FileControlActionValidateStatus
        {
            NONE = 0,
            FILE_OK = 1,
            FILE_ERROR = 2
        }

        /// <summary>
        /// WRITTEN: the unit holds a configuration and no upload to it is open.
        /// </summary>
        public enum ConfigStatus
        {
            UNKNOWN = 0,
            WRITTEN = 1
        }

        public MessageClass messageClass;
        public byte[] controlData = new byte[0];

        public UDPProtocol()
        {
        }

        public UDPProtocol(MessageClass cls)
        {
            messageClass = cls;
        }

        /// <summary>
        /// Appends the item "CC:value" and its NUL.
        /// </summary>
        public void AddItem(Field field, string value)
        {
            byte[] item = Encoding.ASCII.GetBytes(string.Format("{0:X2}:{1}", (int)field, value) + "\0");
            byte[] data = new byte[controlData.Length + item.Length];
            controlData.CopyTo(data, 0);
            item.CopyTo(data, controlData.Length);
            controlData = data;
        }

        public byte[] Serialize()
        {
            byte[] frame = new byte[HEADER_LENGTH + controlData.Length];
            Encoding.ASCII.GetBytes(HEADER).CopyTo(frame, 0);
            frame[5] = VERSION;
            frame[6] = (byte)messageClass;
            frame[7] = (byte)(controlData.Length >> 8);
            frame[8] = (byte)controlData.Length;
            controlData.CopyTo(frame, HEADER_LENGTH);
            return frame;
        }

        /// <summary>
        /// Reads one frame from the stream; bytes after its length (such as the zero padding of a
        /// receive buffer) are left unread. Throws InvalidDataException when the header is not
        /// "IVUDP" or the stream ends early.
        /// </summary>
        public void Deserialize(Stream stream)
        {
            byte[] header = ReadExactly(stream, HEADER_LENGTH);
            if (Encoding.ASCII.GetString(header, 0, 5) != HEADER)
                throw new InvalidDataException("Not an IVUDP message");
            messageClass = (MessageClass)header[6];
            controlData = ReadExactly(stream, (header[7] << 8) | header[8]);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] data = new byte[count];
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(data, done, count - done);
                if (n <= 0)
                    throw new InvalidDataException("IVUDP message is shorter than its length");
                done += n;
            }
            return data;
        }
    }
}
