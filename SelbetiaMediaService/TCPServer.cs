/*
 * Holds a private socket field, and its constructor does nothing.
 */
using System.Net.Sockets;


namespace Selbetia.MediaService {
    class TCPServer    {
        private Socket client;

        public TCPServer() {
        }


    }
}
