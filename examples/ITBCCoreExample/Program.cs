/*
 * Starts an ITBC_core server on loopback with the TCP and UDP ports from the first two arguments.
 * On Enter it prints the last 10 display lines at width 40 as plain text, then stops.
 */
using System;
using BriraLio;

namespace ITBCCoreExample
{
    static class Program
    {
        //使い方: ITBCCoreExample.exe <TCPポート> <UDPポート>
        static void Main(string[] args)
        {
            ITBC_core core = new ITBC_core();
            core.LocalIP = "127.0.0.1";
            core.TCPPort = int.Parse(args[0]);
            core.UDPPort = int.Parse(args[1]);
            core.Start();

            Console.WriteLine("待ち受け中。Enterで表示して終了します。");
            Console.ReadLine();
            Console.Write(core.GetTextStringText(10, 40, false));
            core.Stop();
        }
    }
}
