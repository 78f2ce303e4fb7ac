/*
 * Checks ITBC_core's control commands and display text by calling ParseControlCommand and
 * GetTextStringText directly, and in the first test through real TCP and UDP sockets. Every test
 * builds its own core, and replies come back as a list with one string per reply line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BriraLio;
using Xunit;

public class BriraLioTests
{
    static List<string> Run(ITBC_core core, string command)
    {
        return core.ParseControlCommand(command + "\n");
    }

    static List<string> Disp(ITBC_core core)
    {
        return Run(core, "@CMD:GET-DISP:");
    }

    static int FreePort()
    {
        // Port 0 makes the system pick an unused port, which is read and then released so the core
        // can bind it.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    [Fact]
    public void StartAnswersEachSenderOverTcpAndUdp()
    {
        ITBC_core core = new ITBC_core();
        core.LocalIP = "127.0.0.1";
        core.TCPPort = FreePort();
        core.UDPPort = FreePort();
        core.Start();
        try
        {
            using (TcpClient tcp = new TcpClient("127.0.0.1", core.TCPPort))
            {
                NetworkStream ns = tcp.GetStream();
                ns.ReadTimeout = 5000;
                // The command arrives in two reads, cut inside the character "é".
                byte[] cmd = Encoding.UTF8.GetBytes("@CMD:INPUTTEXT:héllo\n");
                ns.Write(cmd, 0, 17);
                // The pause lets the first 17 bytes arrive as a read of their own, so the core
                // must join the split line.
                Thread.Sleep(300);
                ns.Write(cmd, 17, cmd.Length - 17);
                byte[] buf = new byte[256];
                Assert.Equal("@CMD:OK:\n", Encoding.UTF8.GetString(buf, 0, ns.Read(buf, 0, buf.Length)));
            }

            using (UdpClient udp = new UdpClient("127.0.0.1", core.UDPPort))
            {
                udp.Client.ReceiveTimeout = 5000;
                byte[] cmd = Encoding.UTF8.GetBytes("@CMD:GET-DISP:\n");
                udp.Send(cmd, cmd.Length);
                IPEndPoint from = null;
                List<string> replies = new List<string>();
                // GET-DISP over UDP comes back as one datagram per reply line, and it shows the
                // text sent over TCP.
                for (int i = 0; i < 3; i++)
                {
                    replies.Add(Encoding.UTF8.GetString(udp.Receive(ref from)));
                }
                Assert.Equal(new[] { "@CMD:PUT-LINE-START\n", "@CMD:PUT-LINE-ADD:héllo\n", "@CMD:PUT-LINE-END\n" }, replies);
            }
        }
        finally
        {
            core.Stop();
        }
    }

    [Fact]
    public void ControlCommandsChangeTheBacklogAndParameters()
    {
        ITBC_core core = new ITBC_core();
        core.MaxLineforClear = 2;
        Assert.Equal(new[] { "@CMD:OK:\n" }, Run(core, "@CMD:INPUTTEXT:ab@[CR]c@[COLON]d"));
        Assert.Equal(new[] { "@CMD:OK:\n" }, Run(core, "@CMD:INPUTTEXT:e"));
        // @[CR] starts a new line, and a later INPUTTEXT without it continues the last line.
        // @[COLON] comes back as @[CLON].
        Assert.Equal(new[] { "@CMD:PUT-LINE-START\n", "@CMD:PUT-LINE-ADD:ab\n", "@CMD:PUT-LINE-ADD:c@[CLON]de\n", "@CMD:PUT-LINE-END\n" }, Disp(core));

        Assert.Equal(new[] { "@CMD:OK:\n" }, Run(core, "@CMD:CLEAR-DISP:"));
        // With MaxLineforClear at 2, CLEAR-DISP leaves two empty lines, each sent as @[CR].
        Assert.Equal(new[] { "@CMD:PUT-LINE-START\n", "@CMD:PUT-LINE-ADD:@[CR]\n", "@CMD:PUT-LINE-ADD:@[CR]\n", "@CMD:PUT-LINE-END\n" }, Disp(core));
        Assert.Equal(new[] { "@CMD:OK:\n" }, Run(core, "@CMD:CLEAR-LOG:"));
        Assert.Equal(new[] { "@CMD:PUT-LINE-START\n", "@CMD:PUT-LINE-END\n" }, Disp(core));

        Assert.Equal(new[] { "@CMD:OK:\n" }, Run(core, "@CMD:SET-PARAM:speed:fast"));
        Assert.Equal(new[] { "@CMD:PARAM:fast:\n" }, Run(core, "@CMD:GET-PARAM:speed"));
        // An unset key gets no reply at all, and so does a line without the @CMD: prefix.
        Assert.Empty(Run(core, "@CMD:GET-PARAM:never-set"));
        Assert.Empty(Run(core, "INPUTTEXT:no prefix"));
    }

    [Fact]
    public void UndoAndClearRemoveFromTheEnd()
    {
        ITBC_core core = new ITBC_core();
        Run(core, "@CMD:INPUTTEXT:keep");
        Run(core, "@CMD:INPUTTEXT:xy@[CR]z@[CR]");
        // UNDO-INPUT removes the whole last INPUTTEXT, both of its line breaks included.
        Assert.Equal(new[] { "@CMD:OK:\n" }, Run(core, "@CMD:UNDO-INPUT:"));
        Assert.Equal("keep\r\n", core.GetTextStringText(10, 40, false));

        Run(core, "@CMD:INPUTTEXT:@[CR]abc@[CR]def");
        // The lines are keep, abc and def, so removing 5 characters takes "def" (3), a line break
        // (1) and "c" (1). This reply has no colon after OK.
        Assert.Equal(new[] { "@CMD:OK\n" }, Run(core, "@CMD:CLEAR-CHAR:5"));
        Assert.Equal("keep\r\nab\r\n", core.GetTextStringText(10, 40, false));
        // Removing 5 lines when only 2 remain empties the text without failing.
        Assert.Equal(new[] { "@CMD:OK:\n" }, Run(core, "@CMD:CLEAR-LINE:5"));
        Assert.Equal("", core.GetTextStringText(10, 40, false));
    }

    [Fact]
    public void DisplayTextWrapsTheLastLinesAndTrimsTheBacklog()
    {
        ITBC_core core = new ITBC_core();
        Run(core, "@CMD:INPUTTEXT:first@[CR]abcdefghi");
        // Width 5 wraps abcdefghi into abcde and fghi, and with a count of 2 the last two wrapped
        // lines are kept.
        Assert.Equal("first\r\nabcde\r\nfghi\r\n", core.GetTextStringText(10, 5, false));
        Assert.Equal("abcde\r\nfghi\r\n", core.GetTextStringText(2, 5, false));

        // AdjustBackLog counts entered lines, not wrapped ones, so abcdefghi stays whole.
        core.AdjustBackLog(1);
        Assert.Equal("abcdefghi\r\n", core.GetTextStringText(10, 40, false));
    }

    [Fact]
    public void HyphenationKeepsClosingMarksOffALineStart()
    {
        ITBC_core core = new ITBC_core();
        Run(core, "@CMD:INPUTTEXT:abcd」ef");
        // At width 4 the closing bracket starts the second line, while ExecuteHyph keeps it on the
        // first line, which then holds 5 characters.
        Assert.Equal("abcd\r\n」ef\r\n", core.GetTextStringText(10, 4, false));
        core.ExecuteHyph = true;
        Assert.Equal("abcd」\r\nef\r\n", core.GetTextStringText(10, 4, false));
    }

    [Fact]
    public void BlockMarkEndsTheHtmlText()
    {
        ITBC_core core = new ITBC_core();
        core.AddBlockChar = true;
        // With an empty backlog, the HTML form is only the block mark.
        Assert.Equal("◆", core.GetTextStringText(10, 40, true));
        Run(core, "@CMD:INPUTTEXT:x@[CR]a<b");
        // The HTML form escapes "<", ends lines with "<br>\r\n" and adds a full-width space after
        // x. The block mark ends the text in both forms.
        Assert.Equal("x　<br>\r\na&lt;b◆<br>\r\n", core.GetTextStringText(10, 40, true));
        Assert.Equal("x\r\na<b◆\r\n", core.GetTextStringText(10, 40, false));
    }
}
