namespace TallyConsoleApplication
{
    /// <summary>
    /// A file of a TSI's FTP folder: its name, its size in bytes and its CRC16 (0 when unknown).
    /// </summary>
    public class FTPFileProperty
    {
        public string name;
        public int size;
        public int crc;

        public FTPFileProperty(string name, int size, int crc)
        {
            this.name = name;
            this.size = size;
            this.crc = crc;
        }
    }
}
