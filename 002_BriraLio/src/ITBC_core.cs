/*
 * Keeps a scrolling text log in memory, changes it through colon-separated commands that arrive
 * over TCP or UDP, and renders its newest lines as wrapped plain text or HTML. Each received
 * message goes to ParseControlCommand, which splits it into newline-separated commands, applies
 * them to the shared BackLog list and returns reply strings. The receive handler then sends those
 * replies back to the sender one by one. INPUTTEXT records how many characters it added in
 * InputCount so that UNDO-INPUT can later remove exactly that many. GetTextStringText reads the
 * same BackLog, so the display reflects every command applied so far.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BriraLio.Comm;
using BriraLio.Misc;

namespace BriraLio
{
    public class ITBC_core
    {
        /// <summary>
        /// Closing marks that must not start a wrapped line. With hyphenation on, such a character
        /// arriving right after a break is appended to the previous wrapped line instead.
        /// </summary>
        private const string HyphenationH = "\"),.>]}、。，＞）」〕］｝〉》』】";
        /// <summary>
        /// Opening marks before which GetTextStringText does not break when the width is reached,
        /// so the mark stays on the current wrapped line and that line grows past Width.
        /// </summary>
        private const string HyphenationF = "\"([{<（「〔［｛〈《『【＜";
        /// <summary>
        /// One entry per logical line, oldest first. The last entry is the one INPUTTEXT appends
        /// to, and every trimming command works from the end.
        /// </summary>
        private List<String> BackLog = new List<string>();
        private bool AddStrBlockChar = false;
        private bool ExecuteHyphenation = false;
        private bool RootMode = false;
        /// <summary>
        /// Line count used by CLEAR-DISP for how many blank entries to push, and by GET-DISP for
        /// how many newest entries to send.
        /// </summary>
        private int ClearMaxLine = 30;

        public TCPService CommTCP = new TCPService();
        public UDPService CommUDP = new UDPService();
        public DataManager DataMng = new DataManager();

        /// <summary>
        /// Stack of character counts, one per INPUTTEXT, popped by UNDO-INPUT.
        /// </summary>
        private List<int> InputCount = new List<int>();

        /// <summary>
        /// Reading returns the TCP address; setting writes both services so they share one address.
        /// </summary>
        public string LocalIP
        {
            get { return CommTCP.Addr; }
            set
            {
                CommTCP.Addr = value;
                CommUDP.Addr = value;
            }
        }

        public int TCPPort
        {
            get { return CommTCP.Port; }
            set { CommTCP.Port = value; }
        }

        public int UDPPort
        {
            get { return CommUDP.Port; }
            set { CommUDP.Port = value; }
        }

        public bool AddBlockChar
        {
            get { return AddStrBlockChar; }
            set { AddStrBlockChar = value; }
        }

        public bool asRootMode
        {
            get { return RootMode; }
            set { RootMode = value; }
        }

        public bool ExecuteHyph
        {
            get { return ExecuteHyphenation; }
            set { ExecuteHyphenation = value; }
        }

        public int MaxLineforClear
        {
            get { return ClearMaxLine; }
            set { ClearMaxLine = value; }
        }

        /// <summary>
        /// Replies go back on the same client connection, one Transmit call per reply string, in
        /// the order the commands appeared.
        /// </summary>
        private void TCP_Recv(TcpClient client, NetworkStream stream, String Data)
        {
            Debug.Print("ITBC3_Core : Comming - TCP >{0}", Data);

            List<String> CL2 = ParseControlCommand(Data);
            foreach (string str in CL2)
            {
                CommTCP.Transmit(client, str);
            }
        }

        /// <summary>
        /// Replies are sent to the address and port the datagram came from.
        /// </summary>
        private void UDP_Recv(IPEndPoint groupEP, String data)
        {
            Debug.Print("ITBC3_Core : Comming - UDP >{0}", data);

            List<String> CL2 = ParseControlCommand(data);
            foreach (string str in CL2)
            {
                CommUDP.Transmit(groupEP.Address.ToString(), groupEP.Port, str, false);
            }
        }

        public void Start()
        {
            CommTCP.Receive += new TCPService.GetCommandHandler(TCP_Recv);
            CommUDP.Receive += new UDPService.GetCommandHandler(UDP_Recv);

            CommTCP.Start();
            CommUDP.Start();
        }

        public void Stop()
        {
            CommTCP.Stop();
            CommUDP.Stop();
        }

        public List<String> ParseControlCommand(String str)
        {
            string[] CmdS;
            List<String> CmdL = new List<string>();
            CmdS = str.Split('\n');

            for (int i = 0; i < CmdS.Count(); i++)
            {
                int j;

                Debug.Print("ITBC3_Core : CmdParse >{0}", str);

                string[] Cmd;
                Cmd = CmdS[i].Split(':');
                for (j = 0; j < Cmd.Count(); j++)
                {
                    Cmd[j] = Cmd[j].Replace("@[CLON]", ":");
                    Cmd[j] = Cmd[j].Replace("@[CR]", "\n");
                }
                // For example, "@CMD:CLEAR-LOG" splits into two fields and is handled, while a
                // bare "hello" or the empty piece after a final '\n' has one field and is skipped.
                if ((Cmd.Count() > 1))
                {
                    if ((Cmd[0] == "@CMD"))
                    {
                        if ((Cmd[1] == "CLEAR-LOG"))
                        {
                            BackLog.Clear();
                            CmdL.Add("@CMD:OK:\n");
                        }

                        // Appends ClearMaxLine entries holding "\n" instead of removing anything,
                        // so earlier text scrolls out of a ClearMaxLine-sized view but stays in
                        // BackLog.
                        if ((Cmd[1] == "CLEAR-DISP"))
                        {
                            int CL_MaxLine;
                            CL_MaxLine = ClearMaxLine;
                            for (j = 0; j < CL_MaxLine; j++)
                            {
                                BackLog.Add("\n");
                            }
                            CmdL.Add("@CMD:OK:\n");
                        }

                        // Removes the last N entries and stops quietly once BackLog is empty. A
                        // missing or non-numeric count makes the index or int.Parse throw, and
                        // nothing here catches it, so the exception leaves ParseControlCommand.
                        if ((Cmd[1] == "CLEAR-LINE"))
                        {
                            int CL_Lines;
                            CL_Lines = int.Parse(Cmd[2]);
                            for (j = 0; j < CL_Lines; j++)
                            {
                                if ((BackLog.Count > 0))
                                {
                                    BackLog.RemoveAt(BackLog.Count - 1);
                                }
                            }
                            CmdL.Add("@CMD:OK:\n");
                        }

                        // Pops the count recorded by the latest INPUTTEXT and removes that many
                        // characters from the end, counting an empty last entry as one line break
                        // and removing it. Example: BackLog ["ab"] plus INPUTTEXT "cd@[CR]ef"
                        // gives ["abcd","ef"] with count 2+3=5. Undo takes f, e, then the emptied
                        // entry, then d and c, leaving ["ab"]. With no history the count is 0 and
                        // nothing changes.
                        if ((Cmd[1] == "UNDO-INPUT"))
                        {
                            int CL_Lines;
                            String TMP;
                            CL_Lines = InputLineRec_get();
                            TMP = "";
                            for (j = 0; j < CL_Lines; j++)
                            {
                                if ((BackLog.Count > 0))
                                {
                                    if ((BackLog[BackLog.Count - 1].Length > 0))
                                    {
                                        TMP = BackLog[BackLog.Count - 1].Substring(BackLog[BackLog.Count - 1].Length - 1, 1) + TMP;
                                        BackLog[BackLog.Count - 1] = BackLog[BackLog.Count - 1].Remove(BackLog[BackLog.Count - 1].Length - 1, 1);
                                    }
                                    else
                                    {
                                        TMP = "\n" + TMP;
                                        BackLog.RemoveAt(BackLog.Count - 1);
                                    }
                                }
                            }
                            TMP = TMP.Replace(":", "@[COLON]");
                            TMP = TMP.Replace("\n", "@[CR]");
                            CmdL.Add("@CMD:OK:\n");
                        }

                        // Works like CLEAR-LINE but per character. Each step drops the last
                        // character of the last entry, or the entry itself when it is already
                        // empty. It follows the same parse rules as CLEAR-LINE.
                        if ((Cmd[1] == "CLEAR-CHAR"))
                        {
                            int CL_Char;
                            CL_Char = int.Parse(Cmd[2]);
                            for (j = 0; j < CL_Char; j++)
                            {
                                if ((BackLog.Count > 0))
                                {
                                    if ((BackLog[BackLog.Count - 1].Length > 0))
                                    {
                                        BackLog[BackLog.Count - 1] = BackLog[BackLog.Count - 1].Remove(BackLog[BackLog.Count - 1].Length - 1, 1);
                                    }
                                    else
                                    {
                                        BackLog.RemoveAt(BackLog.Count - 1);
                                    }
                                }
                            }
                            CmdL.Add("@CMD:OK\n");
                        }

                        // Sends at most the newest ClearMaxLine entries between PUT-LINE-START and
                        // PUT-LINE-END. It re-escapes ':' and line breaks so each entry stays a
                        // single field on a single line. Example: 45 entries and ClearMaxLine 30
                        // give MP 15, so entries 15 through 44 are sent.
                        if ((Cmd[1] == "GET-DISP"))
                        {
                            int CL_MaxLine, MP;
                            int ED;
                            CL_MaxLine = ClearMaxLine;
                            MP = BackLog.Count - CL_MaxLine;
                            ED = BackLog.Count;
                            if (MP < 0)
                            {
                                MP = 0;
                            }
                            try
                            {
                                CmdL.Add("@CMD:PUT-LINE-START\n");

                                for (j = MP; j < ED; j++)
                                {
                                    string TMP;
                                    TMP = BackLog[j].Replace(":", "@[CLON]");
                                    TMP = TMP.Replace("\n", "@[CR]");
                                    CmdL.Add("@CMD:PUT-LINE-ADD:" + TMP + "\n");
                                }

                                CmdL.Add("@CMD:PUT-LINE-END\n");
                            }
                            catch { }
                        }

                        // Stores Cmd[3] under key Cmd[2] in DataMng. Both fields must be present,
                        // or the index throws here, outside the try.
                        if ((Cmd[1] == "SET-PARAM"))
                        {
                            DataMng.SetValue(Cmd[2], Cmd[3]);
                            try
                            {
                                CmdL.Add("@CMD:OK:\n");
                            }
                            catch { }
                        }

                        // Replies with the stored value between "PARAM:" and a trailing ':'. If
                        // the lookup throws, no reply is added for this command.
                        if ((Cmd[1] == "GET-PARAM"))
                        {
                            try
                            {
                                string Tmp;
                                Tmp = DataMng.GetValue(Cmd[2]);
                                CmdL.Add("@CMD:PARAM:" + Tmp + ":\n");
                            }
                            catch { }
                        }

                        // Appends decoded text to BackLog: the first piece joins the last entry,
                        // and each piece after a line break becomes a new entry. The count
                        // recorded for undo is each piece's length plus one for every new entry.
                        // This matches how UNDO-INPUT treats an emptied entry as one removed
                        // break.
                        if ((Cmd[1] == "INPUTTEXT"))
                        {
                            bool NewLine;
                            string text;
                            int addnum;

                            NewLine = false;
                            // With an empty log there is no entry to join, so even the first piece
                            // opens a new entry and counts its length plus one.
                            if ((BackLog.Count == 0))
                            {
                                NewLine = true;
                            }

                            // Beyond the decoding done for every field, this also turns @[COLON]
                            // into ':'.
                            text = Cmd[2].Replace("@[COLON]", ":");
                            text = text.Replace("@[CR]", "\n");

                            string[] MultiLine = text.Split('\n');

                            addnum = 0;
                            for (j = 0; j < MultiLine.Count(); j++)
                            {
                                if (NewLine == false)
                                {
                                    BackLog[BackLog.Count - 1] += MultiLine[j];
                                    NewLine = true;
                                    addnum += MultiLine[j].Length;
                                }
                                else
                                {
                                    BackLog.Add(MultiLine[j]);
                                    addnum += MultiLine[j].Length + 1;
                                }
                            }

                            InputLineRec_add(addnum);
                            try
                            {
                                CmdL.Add("@CMD:OK:\n");
                            }
                            catch { }
                        }
                    }
                }
            }
            return CmdL;
        }

        /// <summary>
        /// Walks BackLog from newest to oldest and wraps each entry into pieces of at most Width
        /// characters. It prepends the pieces to tCL until at least LineCount wrapped lines are
        /// collected, then joins the newest LineCount of them, oldest first. With hyphenation off,
        /// Width 3 turns "abcdefg" into "abc", "def" and "g".
        /// </summary>
        public string GetTextStringText(int LineCount, int Width, bool htmlCR)
        {
            //戻り値は完成した文章
            //引数1:表示行数
            //引数2:折り返し幅
            //引数3:HTMLとして出力するための改行記号（htmlCR=trueで[<br>]となる。いずれの場合も[\r\n]も生成される） 
            string COMPSTRTEXT;

            List<string> tCL = new List<string>();
            List<string> leftStr = new List<string>();

            int current = BackLog.Count - 1;
            while (current >= 0)
            {
                string BL_Line = BackLog[current];
                string buf;
                int bufCount;
                int LineNum;
                bool fa, fb;

                buf = "";
                bufCount = 0;
                LineNum = 1;
                fa = false;

                leftStr.Clear();

                // Hyphenation example with Width 3 and "abc」d": at '」' the width is reached and
                // '」' is not an opening mark, so "abc" is closed. The buffer is now empty, so '」'
                // joins the previous piece as "abc」", and 'd' starts the next piece.
                foreach (char BL in BL_Line)
                {
                    if (bufCount >= Width)
                    {
                        fa = true;
                        if (ExecuteHyphenation)
                        {
                            if (HyphenationF.IndexOf(BL) >= 0)
                            {
                                fa = false;
                            }
                        }
                        if (fa)
                        {
                            leftStr.Add(buf);
                            buf = "";
                            fa = false;
                            bufCount = 0;
                            ++LineNum;
                        }
                    }

                    fb = true;
                    if (ExecuteHyphenation)
                    {
                        if ((!(buf.Length > 0)) && (leftStr.Count > 0))
                        {
                            if (HyphenationH.IndexOf(BL) >= 0)
                            {
                                fb = false;
                            }
                        }
                    }

                    if (fb)
                    {
                        buf += BL;
                        bufCount += 1;
                        fa = true;
                    }
                    else
                    {
                        leftStr[(leftStr.Count - 1)] += BL;
                    }
                }
                // An empty entry becomes one blank wrapped line, except the oldest entry at index
                // 0, which yields nothing when empty.
                if ((current > 0))
                {
                    if (!(BL_Line.Length > 0))
                    {
                        buf = "";
                        fa = true;
                    }
                }

                // fa is true only when the buffer got a character since the last break, or when
                // the entry was empty. So a piece whose closing mark moved back leaves no extra
                // blank line.
                if (fa)
                {
                    leftStr.Add(buf);
                    buf = "";
                }

                for (int idx = (leftStr.Count - 1); idx >= 0; --idx)
                {
                    tCL.Insert(0, leftStr[idx]);
                }

                // Stops reading older entries once enough lines are collected. tCL can exceed
                // LineCount because a whole entry's pieces are added at once.
                if ((tCL.Count >= LineCount))
                {
                    break;
                }
                current -= 1;
            }

            int STP, EDP;
            STP = (tCL.Count - 1);
            EDP = (tCL.Count - LineCount);
            if ((EDP < 0))
            {
                EDP = 0;
            }

            if ((STP >= (tCL.Count - 1)))
            {
                STP = (tCL.Count - 1);
            }

            COMPSTRTEXT = "";

            if ((tCL.Count > 0))
            {
                // Builds the text from the newest line backwards by prepending, so the result
                // reads oldest first. The newest line (STP) carries the ◆ marker when AddBlockChar
                // is on. In HTML mode each line is HTML-encoded and followed by a full-width space
                // and <br>, and every mode ends lines with \r\n.
                for (int idx = STP; idx >= EDP; --idx)
                {
                    if (((AddStrBlockChar == true) && (idx == STP)))
                    {
                        if (htmlCR)
                        {
                            COMPSTRTEXT = WebUtility.HtmlEncode(tCL[idx]) + "◆<br>\r\n" + COMPSTRTEXT;
                        }
                        else
                        {
                            COMPSTRTEXT = tCL[idx] + "◆\r\n" + COMPSTRTEXT;
                        }
                    }
                    else
                    {
                        if ((htmlCR))
                        {
                            COMPSTRTEXT = WebUtility.HtmlEncode(tCL[idx]) + "　<br>\r\n" + COMPSTRTEXT;
                        }
                        else
                        {
                            COMPSTRTEXT = tCL[idx] + "\r\n" + COMPSTRTEXT;
                        }
                    }
                }
            }
            else
            {
                // With nothing to show, the result is just the marker or an empty string, with no
                // line ending.
                if (AddStrBlockChar)
                {
                    COMPSTRTEXT = "◆";
                }
                else
                {
                    COMPSTRTEXT = "";
                }
            }

            return COMPSTRTEXT;
        }

        /// <summary>
        /// Drops the oldest entries until at most MaxLine remain. Unlike CLEAR-DISP, this discards
        /// text for good.
        /// </summary>
        public void AdjustBackLog(int MaxLine)
        {
            while (BackLog.Count > MaxLine)
            {
                BackLog.RemoveAt(0);
            }
        }

        /// <summary>
        /// Pushes one INPUTTEXT count and trims from the front once the list passes 100. At 102
        /// entries the loop runs once, for idx 101, and removes the oldest, so the list settles at
        /// 101 and older inputs can no longer be undone.
        /// </summary>
        private void InputLineRec_add(int LineCount)
        {
            //入力履歴を修正
            InputCount.Add(LineCount);
            if ((InputCount.Count() > 100))
            {
                for (int idx = (InputCount.Count() - 1); idx > 100; --idx)
                {
                    InputCount.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Pops the newest count. With an empty history it returns 0, which makes UNDO-INPUT remove
        /// nothing.
        /// </summary>
        private int InputLineRec_get()
        {
            //入力履歴を修正
            if ((InputCount.Count() > 0))
            {
                int LineCounter;
                LineCounter = InputCount[(InputCount.Count() - 1)];
                InputCount.RemoveAt(InputCount.Count() - 1);
                return LineCounter;
            }
            else
            {
                return 0;
            }
        }
    }
}
