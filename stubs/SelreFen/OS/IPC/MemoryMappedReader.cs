// Stand-in for SelreFen.OS.IPC.MemoryMappedReader: reads a range of a MemoryMappedFile.
using System.IO;

namespace SelreFen.OS.IPC
{
    /// <summary>
    /// Reads count bytes at offset of the shared block, as they stand at each Read.
    /// </summary>
    public class MemoryMappedReader
    {
        private readonly MemoryMappedFile file;
        private readonly int offset;
        private readonly int count;

        public MemoryMappedReader(MemoryMappedFile file, int offset, int count)
        {
            this.file = file;
            this.offset = offset;
            this.count = count;
        }

        public byte[] Read()
        {
            byte[] buffer = new byte[count];
            using (FileStream fs = new FileStream(file.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Seek(offset, SeekOrigin.Begin);
                int read = 0, n;
                while (read < count && (n = fs.Read(buffer, read, count - read)) > 0)
                    read += n;
            }
            return buffer;
        }
    }
}
