/*
 * Runs a TCP server that raises Receive with complete lines of UTF-8 text from any number of
 * clients. Start opens the listener and a background accept thread. That thread adds each client
 * to the shared Clients list under its lock and gives the client its own background reader thread.
 * A reader removes and closes its client when the peer closes or anything fails. Stop closes the
 * listener and every listed client, which ends those threads.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BriraLio.Comm
{
    public class TCPService
    {
        /// <summary>
        /// Handlers run on the sending client's reader thread, and Data may hold several complete
        /// lines at once, each ending in '\n'.
        /// </summary>
        public delegate void GetCommandHandler(TcpClient client, NetworkStream stream, String Data);
        public event GetCommandHandler Receive;

        private TcpListener Listener;
        private List<TcpClient> Clients = new List<TcpClient>();

        public string Addr { get; set; }
        public int Port { get; set; }

        public void Start()
        {
            // Addr must hold a literal IP address, since IPAddress.Parse throws on a host name or
            // null.
            Listener = new TcpListener(IPAddress.Parse(Addr), Port);
            Listener.Start();

            Thread th = new Thread(AcceptLoop);
            th.IsBackground = true;
            th.Start();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = Listener.AcceptTcpClient();
                    lock (Clients)
                    {
                        Clients.Add(client);
                    }
                    Thread th = new Thread(() => ReadLoop(client));
                    th.IsBackground = true;
                    th.Start();
                }
            }
            catch { }
        }

        private void ReadLoop(TcpClient client)
        {
            byte[] buf = new byte[4096];
            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buf.Length)];
            //読み取りをまたいだ文字と行は、残りが届くまで持ち越す
            Decoder decoder = Encoding.UTF8.GetDecoder();
            string rest = "";
            int n;
            // Any exception in this block, including one thrown by a Receive handler, ends only
            // this client's connection.
            try
            {
                NetworkStream stream = client.GetStream();
                while ((n = stream.Read(buf, 0, buf.Length)) > 0)
                {
                    string text = rest + new string(chars, 0, decoder.GetChars(buf, 0, n, chars, 0));
                    // The decoder holds back a multi-byte character cut by a read, and chars is
                    // sized so one full buffer always fits. Example: reads "ab\ncd" then "e\n"
                    // give end 3, deliver "ab\n" and keep "cd", then deliver "cde\n". With no
                    // '\n', end is 0 and all the text waits in rest, and text still waiting when
                    // the peer closes is dropped.
                    int end = text.LastIndexOf('\n') + 1;
                    rest = text.Substring(end);
                    if (end > 0)
                    {
                        Receive?.Invoke(client, stream, text.Substring(0, end));
                    }
                }
            }
            catch { }

            lock (Clients)
            {
                Clients.Remove(client);
            }
            client.Close();
        }

        public void Transmit(TcpClient client, string str)
        {
            byte[] data = Encoding.UTF8.GetBytes(str);
            client.GetStream().Write(data, 0, data.Length);
        }

        public void Stop()
        {
            if (Listener != null)
            {
                Listener.Stop();
            }
            lock (Clients)
            {
                foreach (TcpClient client in Clients)
                {
                    client.Close();
                }
                Clients.Clear();
            }
        }
    }
}
