// Stand-in for SelreFen.Protocols.Universal.iUniversalCommand: raw bytes to send and the characters
// that end the reply.
namespace SelreFen.Protocols.Universal
{
    public class iUniversalCommand
    {
        public iUniversalCommand(byte[] data, char[] terminators)
        {
            Data = data;
            Terminators = terminators;
        }

        public byte[] Data { get; private set; }

        /// <summary>
        /// Any of these ends the reply.
        /// </summary>
        public char[] Terminators { get; private set; }
    }
}
