/*
 * Exercises Form1's Evernote login, note list and note choice, and the text it takes from an ITBC
 * server. It sets the form's private controls and calls its private handlers through reflection.
 * Notes live in evernote-notes.xml in the working directory, so Store here sees the same notes as
 * the form. A plain TcpListener acts as the ITBC server, and the timer handler is ticked by hand.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EN_ITBC2;
using EvernoteSharp;
using Xunit;

// Form1 as Program creates it, under Xvfb, with the Evernote stand-in's notes file in a new
// temporary working directory for each test.
public class Form1Tests : IDisposable
{
    readonly string OldDirectory = Environment.CurrentDirectory;
    readonly string WorkDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    readonly Form1 Form;

    public Form1Tests()
    {
        Directory.CreateDirectory(WorkDirectory);
        // Each test gets a new empty directory, so it starts with no notes file.
        Environment.CurrentDirectory = WorkDirectory;
        Form = new Form1();
    }

    public void Dispose()
    {
        Form.Dispose();
        Environment.CurrentDirectory = OldDirectory;
        Directory.Delete(WorkDirectory, true);
    }

    T Field<T>(string name)
    {
        // Reads a private instance field by name. A wrong name makes GetField return null, and
        // then this line throws.
        return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
    }

    void Click(string handler)
    {
        // Calls a private handler as a click would, with a null sender and empty event arguments.
        typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { null, EventArgs.Empty });
    }

    static NoteStoreWrapper Store
    {
        // A new wrapper on each use is enough, since the note store ignores the factory's
        // arguments and reads the notes file on every call.
        get { return new StoreFactory(new Uri("http://localhost/"), "", "").CreateNoteStore(); }
    }

    string Status
    {
        get { return Field<ToolStripStatusLabel>("StatusText1").Text; }
    }

    string[] Titles
    {
        get { return Field<ComboBox>("EN_NoteList").Items.Cast<string>().ToArray(); }
    }

    void Login(string password)
    {
        Field<TextBox>("EN_Identitiy").Text = "user";
        Field<TextBox>("EN_Password").Text = password;
        Click("EN_Login_Click");
    }

    void NewNote(string title)
    {
        Field<TextBox>("EN_NewNoteName").Text = title;
        Click("EN_NewNote_Click");
    }

    [Fact]
    public void WindowOpensWithIconAndInitialStatus()
    {
        Form.Show();
        Assert.Equal("Evernote転送アプリ", Form.Text);
        Assert.Equal(16, Form.Icon.Width);
        Assert.Equal("初期化･･･", Status);
    }

    [Fact]
    public void LoginListsTheFirst100NotesAndRefusesAnEmptyPassword()
    {
        // There are 101 notes, so the list shows that only the first 100 are fetched.
        for (int i = 0; i < 101; i++)
        {
            Store.CreateNote(new Evernote.EDAM.Type.Note() { Title = "note" + i });
        }

        Login("secret");
        Assert.Equal("Evernoteのノートを取得しました。", Status);
        Assert.Equal(Enumerable.Range(0, 100).Select(i => "note" + i), Titles);

        // An empty password is refused at sign-in, and the failed login empties the list.
        Login("");
        Assert.Equal("IDまたはパスワードが違います。", Status);
        Assert.Empty(Titles);
    }

    [Fact]
    public void NewNoteIsMadeEmptyInTheDefaultNotebookAndListed()
    {
        Login("secret");
        NewNote("memo");
        Assert.Equal(new[] { "memo" }, Titles);
        Evernote.EDAM.Type.Note note = Store.FindNotes(new Evernote.EDAM.NoteStore.NoteFilter(), 0, 1).Notes[0];
        Assert.Equal(Store.GetDefaultNotebook().Guid, note.NotebookGuid);
        // A new note is stored with an empty div as its body.
        Assert.EndsWith("><div></div></en-note>", note.Content);
    }

    [Fact]
    public void SetPageNeedsASelectedNoteAndLocksUntilReset()
    {
        Login("secret");
        NewNote("memo");
        Click("SetPage_Click");
        Assert.Equal("ノートを決定できません。未選択かノートがありません。", Status);
        // With no selection, Note_BaseID stays empty.
        Assert.Equal("", Field<string>("Note_BaseID"));

        Field<ComboBox>("EN_NoteList").SelectedIndex = 0;
        Click("SetPage_Click");
        Assert.Equal(Store.FindNotes(new Evernote.EDAM.NoteStore.NoteFilter(), 0, 1).Notes[0].Guid, Field<string>("Note_BaseID"));
        // Choosing a note locks login and the note list until ResetPage.
        Assert.False(Field<GroupBox>("LoginGroup").Enabled);
        Assert.False(Field<ComboBox>("EN_NoteList").Enabled);
        Assert.True(Field<Button>("ResetPage").Enabled);

        Click("ResetPage_Click");
        Assert.Equal("", Field<string>("Note_BaseID"));
        Assert.True(Field<GroupBox>("LoginGroup").Enabled);
        Assert.True(Field<Button>("EN_NewNote").Enabled);
        Assert.False(Field<Button>("ResetPage").Enabled);
    }

    [Fact]
    public void TextFromItbcIsWrittenIntoTheChosenNote()
    {
        Login("secret");
        NewNote("memo");
        // The form connects to port 6970 on loopback, so this listener takes the ITBC server's
        // place.
        TcpListener itbc = new TcpListener(IPAddress.Loopback, 6970);
        itbc.Start();
        try
        {
            Click("ITBC_Connect_Click");
            using (TcpClient peer = itbc.AcceptTcpClient())
            {
                NetworkStream ns = peer.GetStream();
                ns.ReadTimeout = 5000;

                // With no note chosen the update fails, and the next line is still answered.
                Send(ns, Encoding.UTF8.GetBytes("INPUT:'lost'\nUsername:\n"));
                Assert.Equal("\n", Receive(ns));

                Field<ComboBox>("EN_NoteList").SelectedIndex = 0;
                Click("SetPage_Click");
                // The first read ends inside the line and inside the character "あ".
                byte[] text = Encoding.UTF8.GetBytes("INPUT:'a[COLON]<b'\nINPUTadd:'cあ'\nREADY:1\n");
                // The +1 puts the first byte of "あ", which takes three bytes in UTF-8, into the
                // first part.
                int cut = Encoding.UTF8.GetByteCount("INPUT:'a[COLON]<b'\nINPUTadd:'c") + 1;
                Send(ns, text.Take(cut).ToArray());
                Send(ns, text.Skip(cut).ToArray());
                // One more tick before the answer to READY:1 is read.
                Click("ITBC_Timer_Tick");
                Assert.Equal("DUMMYDATA\n", Receive(ns));
            }
        }
        finally
        {
            itbc.Stop();
        }

        // [COLON] becomes ":", "<" is escaped, and INPUTadd continues the same div after the
        // note's starting empty div. The "lost" line reached no note.
        Assert.EndsWith("<div></div><div>a:&lt;bcあ</div></en-note>", Store.GetNote(Field<string>("Note_BaseID"), true).Content);
    }

    // Sends the lines as ITBC does, waits until all of them have reached the form, then lets
    // the form's timer tick once.
    void Send(NetworkStream ns, byte[] data)
    {
        ns.Write(data, 0, data.Length);
        // The loop waits at most 100 times 20 ms, about 2 seconds, after which the tick runs
        // anyway.
        for (int i = 0; i < 100 && Form.netSocket.Available < data.Length; i++)
        {
            Thread.Sleep(20);
        }
        Click("ITBC_Timer_Tick");
    }

    static string Receive(NetworkStream ns)
    {
        byte[] buf = new byte[256];
        // The whole reply must arrive in one read of up to 256 bytes.
        return Encoding.UTF8.GetString(buf, 0, ns.Read(buf, 0, buf.Length));
    }
}
