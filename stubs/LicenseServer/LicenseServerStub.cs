// STAND-IN: the maker's licence server can't be had, so this small server takes its place on this
// machine. It listens on 127.0.0.1 at the port it is given and answers every serial with a
// refusal ("invalid"), as a licence server's stand-in must. Run: LicenseServer.exe 8765
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Radian.Stubs
{
    public class LicenseServerStub
    {
        #region Variables
        private readonly TcpListener m_Listener;
        private readonly Thread m_Thread;
        #endregion

        #region Properties
        public int Port { get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Starts listening; port 0 takes any free port.
        /// </summary>
        public LicenseServerStub(int port)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            m_Thread = new Thread(Serve) { IsBackground = true };
            m_Thread.Start();
        }
        #endregion

        #region Methods
        public void Stop()
        {
            m_Listener.Stop();
        }

        /// <summary>
        /// Reads each request's head and answers with a refusal.
        /// </summary>
        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = m_Listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        string line;
                        while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                        {
                        }

                        byte[] answer = Encoding.ASCII.GetBytes(
                            "HTTP/1.0 200 OK\r\nContent-Type: text/plain\r\nContent-Length: 7\r\nConnection: close\r\n\r\ninvalid");
                        stream.Write(answer, 0, answer.Length);
                    }
                }
            }
            catch (SocketException)
            {
                // Stop() ends the wait for the next client.
            }
        }

        public static void Main(string[] args)
        {
            LicenseServerStub server = new LicenseServerStub(int.Parse(args[0]));
            Console.WriteLine("Licence server stand-in on http://127.0.0.1:" + server.Port + "/ (refuses every serial). Enter stops it.");
            Console.ReadLine();
            server.Stop();
        }
        #endregion
    }
}
