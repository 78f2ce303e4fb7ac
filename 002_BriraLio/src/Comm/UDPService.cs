/*
 * Receives UTF-8 datagrams on one bound socket and raises Receive once per datagram with the
 * sender's endpoint, and sends replies from that same socket. Start must run before Transmit,
 * since Start creates the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BriraLio.Comm
{
    public class UDPService
    {
        public delegate void GetCommandHandler(IPEndPoint groupEP, String data);
        public event GetCommandHandler Receive;

        private UdpClient Client;

        public string Addr { get; set; }
        public int Port { get; set; }

        public void Start()
        {
            Client = new UdpClient(new IPEndPoint(IPAddress.Parse(Addr), Port));

            Thread th = new Thread(ReceiveLoop);
            th.IsBackground = true;
            th.Start();
        }

        private void ReceiveLoop()
        {
            // Any exception ends the loop for good, whether it comes from Receive on the socket
            // closed by Stop or from a handler.
            try
            {
                while (true)
                {
                    IPEndPoint groupEP = new IPEndPoint(IPAddress.Any, 0);
                    byte[] data = Client.Receive(ref groupEP);
                    Receive?.Invoke(groupEP, Encoding.UTF8.GetString(data));
                }
            }
            catch { }
        }

        public void Transmit(string addr, int port, string str, bool broadcast)
        {
            //受信したソケットから返すので、送り元は接続済みのUDPソケットでも受け取れる
            byte[] data = Encoding.UTF8.GetBytes(str);
            // Broadcast permission follows each call's flag rather than whichever flag was set
            // last.
            Client.EnableBroadcast = broadcast;
            Client.Send(data, data.Length, addr, port);
        }

        public void Stop()
        {
            if (Client != null)
            {
                Client.Close();
            }
        }
    }
}
