/*
 * Groups a socket, a 256-byte buffer and a text builder in one object.
 */
using System.Net.Sockets;
using System.Text;

namespace TA.Player
{
    public class ClientStateObject
    {
        /// <summary>
        /// Stays null until a caller assigns a socket.
        /// </summary>
        public Socket WorkSocket = null;
        public const int BufferSize = 256;
        public byte[] buffer = new byte[BufferSize];
        public StringBuilder TextBuilder = new StringBuilder();
    }
}
