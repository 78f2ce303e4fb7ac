/*
 * Logs into Evernote, lets the user pick one of their notes, and appends text that a TCP peer
 * sends as colon-separated lines to that note. The login button builds the client kept in
 * Evernote_Base and fills the note list, SetPage stores the chosen note's guid in Note_BaseID, and
 * the connect button opens the socket. A one-second timer then polls the socket, rebuilds whole
 * lines from partial reads, answers prompts, sets Ready on READY and passes INPUT and INPUTadd
 * text to Evernote_Update. Login and note choice must come before INPUT lines arrive, since each
 * update uses the client and guid stored at that moment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Evernote.EDAM.Type;
using Evernote.EDAM.UserStore;
using System.Security.Cryptography;

using EvernoteSharp;


namespace EN_ITBC2
{
    public partial class Form1 : Form
    {
        /*********************************************************************************************/
        //クラスにServerクラスのインスタンス作成
        public BriraLio.Comm.TCPService CommTCP = new BriraLio.Comm.TCPService();
        /// <summary>
        /// Replaced with a fresh client on every connect click; the timer polls whichever instance
        /// is current and does nothing while it is not connected.
        /// </summary>
        public TcpClient netSocket = new TcpClient();
        /*********************************************************************************************/

        StoreFactory Evernote_Base;
        /// <summary>
        /// Guid of the note chosen with SetPage, or empty after a reset or a refused choice; every
        /// INPUT line is written to this note.
        /// </summary>
        string Note_BaseID;
        /// <summary>
        /// Set true when a READY line arrives and false at each connect; while true, every timer
        /// tick writes a line before it reads.
        /// </summary>
        bool Ready;
        /// <summary>
        /// Counts failed writes: failures one to five each retry by re-running the login, and the
        /// sixth reports failure and sets the count back to zero.
        /// </summary>
        int Retry_Counter;
        /// <summary>
        /// Decodes the bytes read from ITBC and keeps a character that is split across reads.
        /// </summary>
        Decoder ITBC_Decoder = Encoding.UTF8.GetDecoder();
        /// <summary>
        /// The received text after its last '\n', kept until the rest of its line arrives.
        /// </summary>
        string ITBC_Rest = "";

        //コンストラクタ
        public Form1()
        {
            // Builds the controls and wires the click, load and timer handlers, so the timer
            // starts ticking as soon as the form exists.
            InitializeComponent();
        }


        //ノートリストアップ関数
        List<String> Evernote_Listup(StoreFactory SFbase)
        {
            List<String> NoteList = new List<String>();
            // Without a login the result is empty, so NoteList_Update leaves the combo box
            // cleared.
            if (SFbase == null)
            {
                return NoteList;
            }
            NoteStoreWrapper _noteStore = SFbase.CreateNoteStore();
            Evernote.EDAM.NoteStore.NoteFilter nf = new Evernote.EDAM.NoteStore.NoteFilter() ;
            // An empty filter with offset 0 and count 100 fetches at most the first 100 notes, so
            // notes beyond those are never listed.
            Evernote.EDAM.NoteStore.NoteList Ns1 = _noteStore.FindNotes(nf, 0, 100);

            for (int i = 0; Ns1.Notes.Count > i; i++)
            {
                NoteList.Add(Ns1.Notes[i].Title);
            }

            StatusText1.Text = "Evernoteのノートを取得しました。";

            return NoteList;
        }

        //ノートリストアップ関数その２
        Note NoteList_getNoteObj(StoreFactory SFbase,string NoteName)
        {
            if (SFbase == null)
            {
                return null;
            }
            NoteStoreWrapper _noteStore = SFbase.CreateNoteStore();
            Evernote.EDAM.NoteStore.NoteFilter nf = new Evernote.EDAM.NoteStore.NoteFilter();
            // The same search as Evernote_Listup is repeated, so a title is found only among the
            // first 100 notes, and with duplicate titles the first match in the result wins.
            Evernote.EDAM.NoteStore.NoteList Ns1 = _noteStore.FindNotes(nf, 0, 100);

            for (int i = 0; Ns1.Notes.Count > i; i++)
            {
                if (Ns1.Notes[i].Title == NoteName)
                {
                    return Ns1.Notes[i];
                }
            }

            // Null means no note has exactly this title, and SetPage then refuses the choice.
            return null;
        }



        //Evernoteのノート更新用関数
        void Evernote_Update(StoreFactory SFbase,string tNoteID,string addNoteMsg,bool ReturnReq)
        {
            // The note is fetched fresh on each call, so changes made to it elsewhere are kept and
            // the new text goes after them.
            if (SFbase == null)
            {
                return;
            }

            NoteStoreWrapper _noteStore = SFbase.CreateNoteStore();
            var rs = _noteStore.GetNote(tNoteID, true);

            string ContentCurrent = rs.Content;


            // A note without content becomes an empty string; it then has no closing tag to match,
            // so no text is added to it.
            if (ContentCurrent == null)
            {
                ContentCurrent = "";
            }
            // The text is escaped, so characters such as '<' and '&' stay text in the note.
            addNoteMsg = System.Security.SecurityElement.Escape(addNoteMsg);
            //改行を生成する場所を治療する
            addNoteMsg = addNoteMsg.Replace("\n", "</div><div>");
            // Each '\n' closes the current paragraph and opens the next, and an empty paragraph
            // gets a line break so it stays visible: "a\n\nb" becomes "a</div><div><br
            // clear="none"/></div><div>b".
            addNoteMsg = addNoteMsg.Replace("<div></div>", "<div><br clear=\"none\"/></div>");

            // With ReturnReq the text opens a new paragraph after the last one: content ending
            // "<div>x</div></en-note>" with text "a" ends as "<div>x</div><div>a</div></en-note>".
            // Without it the text joins the last paragraph, giving "<div>xa</div></en-note>".
            if (ReturnReq)
            {
                if (addNoteMsg == "")
                {
                    addNoteMsg = "<div><br clear=\"none\"/></div>";
                }
                // Content that does not end in a paragraph has no match, gets no text, and is
                // still saved.
                ContentCurrent = ContentCurrent.Replace("</div></en-note>", "</div><div>" + addNoteMsg + "</div></en-note>");
            }
            else
            {
                ContentCurrent = ContentCurrent.Replace("</div></en-note>", addNoteMsg + "</div></en-note>");
            }


            rs.Content = ContentCurrent;

            // The update time is the number of milliseconds since the Unix epoch, in UTC.
            rs.Updated = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            _noteStore.UpdateNote(rs);

            StatusText1.Text = "Evernoteのノートを更新しました。";
        }

        //Evernoteの新規ノート用関数
        void Evernote_NewNote(StoreFactory SFbase, string NoteName)
        {


            if (SFbase == null)
            {
                return;
            }

            NoteStoreWrapper _noteStore = SFbase.CreateNoteStore();

            //以下、ノートの作成
            var bytes = new byte[] { 0 };
            var md5 = new MD5CryptoServiceProvider();
            var hash = md5.ComputeHash(bytes);
            var hex = BitConverter.ToString(hash).ToLower().Replace("-", "");
            var data = new Data()
            {
                Size = bytes.Length,
                BodyHash = hash,
                Body = bytes
            };
            var newNote = new Note();
            // The new note goes into the account's default notebook.
            Notebook book = _noteStore.GetDefaultNotebook();
            newNote.NotebookGuid = book.Guid;

            newNote.Title = NoteName; //ノートのタイトルを設定する
            // The body holds one empty paragraph, so the closing "</div></en-note>" that
            // Evernote_Update looks for is present from the start.
            newNote.Content =
              "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?>" +
              "<!DOCTYPE en-note SYSTEM \"http://xml.evernote.com/pub/enml2.dtd\">" +
              "<en-note style=\"word-wrap: break-word; -webkit-nbsp-mode: space; -webkit-line-break: after-white-space;\">" +
              "<div></div>" +
              "</en-note>";

            // Created and Updated share one timestamp in Unix-epoch milliseconds.
            newNote.Created = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            newNote.Updated = newNote.Created; // ノートの作成日を設定する
            _noteStore.CreateNote(newNote); //Evernoteにインポート


            StatusText1.Text = "Evernoteにノートを追加しました。";
        }












        //Evernote認証用関数
        StoreFactory Evernote_Auth(String UserID, String Pass)
        {
            // A new factory is built on each login and returned only after the version check and
            // authentication both succeed; otherwise the result is null.
            StoreFactory sf = new StoreFactory(new Uri("http://evernote.com/"), "YOUR_CONSUMER_KEY", "YOUR_CONSUMER_SECRET");

            UserStoreWrapper _userStore = sf.CreateUserStore();

            try
            {
                // A version mismatch stops before Authenticate is called, so the ID and password
                // are not sent.
                if (!_userStore.CheckVersion())
                {
                    StatusText1.Text = "ログイン失敗：Evernote APIのバージョンがあいません。";
                    return null;
                }

                _userStore.Authenticate(UserID,Pass);
                StatusText1.Text = "Evernoteにログインしました。";
            }
            catch(Exception e1)
            {
                // Any failure while checking the version or authenticating, such as an
                // unreachable service, is reported as a wrong ID or password.
                StatusText1.Text = "IDまたはパスワードが違います。";
                return null;
            }

            return sf;

        }

        void NoteList_Update()
        {
            // Clearing first means a failed login leaves the list empty, since Evernote_Listup
            // returns an empty list for a null client.
            EN_NoteList.Items.Clear();

            List<string> NoteName = Evernote_Listup(Evernote_Base);
            for (int i = 0; i < NoteName.Count; i++)
            {
                this.EN_NoteList.Items.Add(NoteName[i]);
            }
        }

        /*********************************************************************************************/
        private void Form1_Load(object sender, EventArgs e)
        {

        }
        /*********************************************************************************************/

        /*********************************************************************************************/
        /*********************************************************************************************/
        private void EN_Login_Click(object sender, EventArgs e)
        {
            // A failed login sets Evernote_Base to null, so the Evernote helpers do nothing until
            // the next successful login.
            Evernote_Base = Evernote_Auth(EN_Identitiy.Text, EN_Password.Text);
            NoteList_Update();
        }

        private void EN_NewNote_Click(object sender, EventArgs e)
        {
            // The list is reloaded afterwards so the new note can be chosen with SetPage.
            Evernote_NewNote(Evernote_Base, EN_NewNoteName.Text);
            NoteList_Update();
 
        }

        
        private void ITBC_Connect_Click(object sender, EventArgs e)
        {
            // Any existing client is closed and replaced first, so a repeated click starts over on
            // a new connection.
            if(netSocket.Connected || netSocket != null)
            {
                StatusText1.Text = "[ITBC2]:切断完了。";
                netSocket.Close();
                netSocket = null;
                netSocket = new TcpClient();
            }

            StatusText1.Text = "[ITBC2]:通信確立中・・・";
            try
            {
                // The decoder state and the partial line are cleared so bytes left from the old
                // connection are not joined to the new stream, and Ready waits for a new READY
                // line.
                Ready = false;
                ITBC_Decoder.Reset();
                ITBC_Rest = "";
                // Connect blocks the UI thread until it succeeds or fails; after a failure the
                // client stays unconnected and the timer ignores it.
                netSocket.Connect("127.0.0.1",6970);        
            }
            catch (Exception e2)
            {
                MessageBox.Show("通信がつながりませんでした。\nITBCは通信可能状態になっていますか？\n\n---[message]----\n" + e2.Message, "システム起動失敗。", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                StatusText1.Text = "[ITBC2]:通信失敗";
                
            }



        }

        /// <summary>
        /// Runs every second on the UI thread, so socket reads and Evernote calls made here hold up
        /// the form while they run.
        /// </summary>
        private void ITBC_Timer_Tick(object sender, EventArgs e)
        {
            if (netSocket.Connected)
            {
                NetworkStream ns_wiget = netSocket.GetStream();


                if (Ready)
                {
                    // Once READY has arrived, each tick first writes this line; a failed write
                    // retries by calling EN_Login_Click, which re-authenticates with Evernote and
                    // reloads the note list but does not touch the socket.
                    byte[] TelPacket = System.Text.Encoding.UTF8.GetBytes("DUMMYDATA\n");
                    try
                    {
                        ns_wiget.Write(TelPacket, 0, TelPacket.Length);
                    }
                    catch (Exception e1)
                    {
                        StatusText1.Text = "[ITBC2]:エラー："+e1.Message;


                        if (Retry_Counter < 5)
                        {
                            Retry_Counter++;
                            StatusText1.Text += "　[ITBC2]:＜リトライ中＞";
                            EN_Login_Click(sender, e);
                        }
                        else
                        {
                            
                            StatusText1.Text = "[ITBC2]:エラー；復帰失敗。";
                            Retry_Counter = 0;
                        }
                    }
                }


                // Reading happens only when bytes are waiting, and the 500 ms timeout bounds a
                // read that still blocks.
                if (ns_wiget.CanWrite == true && ns_wiget.DataAvailable == true)
                {

                    ns_wiget.ReadTimeout = 500;
                    try
                    {
                        byte[] read_buf = new byte[2048];
                        Array.Clear(read_buf, 0, read_buf.Length);
                        // At most 2048 bytes are taken per tick; any more stay in the socket for
                        // later ticks.
                        int n = ns_wiget.Read(read_buf, 0, read_buf.Length);
                        // Only the n bytes read are decoded.
                        char[] read_chars = new char[System.Text.Encoding.UTF8.GetMaxCharCount(n)];
                        string read_text = ITBC_Rest + new string(read_chars, 0, ITBC_Decoder.GetChars(read_buf, 0, n, read_chars, 0));

                        // With ITBC_Rest "" and received "INPUT:'ab'\nREA", the lines are
                        // "INPUT:'ab'" and "REA"; the first is handled now and "REA" waits, so a
                        // later "DY:1\n" completes "READY:1".
                        string[] lines = read_text.Split('\n');
                        // The last part has no '\n' yet, so it waits for the rest of its line.
                        ITBC_Rest = lines[lines.Length - 1];

                        for (int i = 0; i < lines.Count() - 1; i++)
                        {
                            // Lines are split on ':' before the markers are decoded, so a colon
                            // sent as [COLON] or [K] stays inside its field.
                            string[] args = lines[i].Split(':');
                            for (int j = 0; j < args.Count(); j++)
                            {
                                // Example: "INPUT:'Hi[COLON] you[CR]'" gives the fields "INPUT"
                                // and "Hi: you\n" once one quote is removed from each end.
                                args[j] = args[j].Replace("[COLON]", ":");
                                args[j] = args[j].Replace("[CR]", "\n");
                                args[j] = args[j].Replace("[AP]", "'");
                                args[j] = args[j].Replace("[K]", ":");
                                args[j] = args[j].Replace("\r", "");
                                // Only one quote is removed at each end, and this happens after
                                // [AP] is decoded, so an [AP] at either end of a field is removed
                                // as well.
                                if (args[j].Length > 0 && args[j].Substring(0, 1) == "'")
                                {
                                    args[j] = args[j].Substring(1);
                                }
                                if (args[j].Length > 0 && args[j].Substring(args[j].Length - 1, 1) == "'")
                                {
                                    args[j] = args[j].Substring(0, args[j].Length - 1);
                                }
                            }




                            // Only lines with at least one ':' are acted on, so a bare "READY"
                            // with nothing after it is ignored; fields after the second are never
                            // read.
                            if (args.Count() > 1)
                            {
                                //引数に分割しました。
                                if (args[0] == "INPUT" || args[0]=="INPUTadd")
                                {
                                    // Text of one character or less is skipped, and Trim then also
                                    // removes the trailing newline that a final [CR] produced.
                                    if (args[1].Length > 1)
                                    {
                                        args[1] = args[1].Trim();
                                        StatusText1.Text = "[ITBC2]:ITBCデータ受信";
                                        try
                                        {
                                            // INPUTadd continues the last paragraph of the note
                                            // while INPUT starts a new one, both in the note whose
                                            // guid Note_BaseID holds at this moment.
                                            if (args[0] == "INPUTadd")
                                            {
                                                Evernote_Update(Evernote_Base, Note_BaseID, args[1],false);
                                            }
                                            else
                                            {
                                                Evernote_Update(Evernote_Base, Note_BaseID, args[1], true);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // The failed text is lost, and the lines after it are
                                            // still handled.
                                            StatusText1.Text = "エラー：" + ex.Message;
                                        }
                                    }
                                }

                                //[1]認証要求に対する応答。
                                if (args[0] == "Username" || args[0] == "Password")
                                {
                                    // Each Username or Password prompt is answered with an empty
                                    // line.
                                    StatusText1.Text = "[ITBC2]:認証中";

                                    byte[] TelPacket = System.Text.Encoding.UTF8.GetBytes("\n");
                                    try
                                    {
                                        ns_wiget.Write(TelPacket, 0, TelPacket.Length);
                                    }
                                    catch (Exception e1)
                                    {
                                        StatusText1.Text = "エラー：" + e1.Message;
                                    }
                                }

                                //[2]READY通信=通信が確立した場合

                                if (args[0] == "READY")
                                {
                                    // From the next tick on, Ready makes each tick write before it
                                    // reads.
                                    Ready = true;
                                    StatusText1.Text = "[ITBC2]:通信確立しました";
                                }

                            }

                            

                        }                        

                    }
                    catch (Exception ex)
                    {
                        // If Read itself fails, nothing is decoded and ITBC_Rest keeps the partial
                        // line it had.
                        StatusText1.Text = "エラー："+ex.Message;
                    }
                }







            }

        }

        private void ResetPage_Click(object sender, EventArgs e)
        {

            SetPage.Enabled = true;
            ResetPage.Enabled = false;

            EN_NoteList.Enabled = true;
            LoginGroup.Enabled = true;
            EN_NewNote.Enabled = true;
            // Unlocks the controls that SetPage locked and clears the stored guid, so no note is
            // set until one is chosen again.
            Note_BaseID = "";
        }

        private void SetPage_Click(object sender, EventArgs e)
        {
          
            // The note is looked up by the combo box's text, so the search runs even with nothing
            // selected; the choice counts only when an item is selected and a note with that title
            // exists.
            Note NBO=NoteList_getNoteObj(Evernote_Base, EN_NoteList.Text);
            if (EN_NoteList.SelectedIndex >= 0 && NBO != null)
            {
                // Login, note list and new-note controls stay locked while a note is chosen, so
                // the stored client and guid cannot change under the incoming lines.
                SetPage.Enabled = false;
                ResetPage.Enabled = true;
                
                EN_NoteList.Enabled = false;
                LoginGroup.Enabled = false;
                EN_NewNote.Enabled = false;

                Note_BaseID = NBO.Guid;

                StatusText1.Text = "書き込みするノートを決定しました";
            }
            else
            {
                Note_BaseID = "";
                StatusText1.Text = "ノートを決定できません。未選択かノートがありません。";
            }
        }

    }
}
