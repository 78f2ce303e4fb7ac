// Stand-in for the Evernote SDK's data types (Evernote.EDAM.Type, Evernote.EDAM.NoteStore):
// only the members that EN_ITBC2 uses.
using System.Collections.Generic;

namespace Evernote.EDAM.Type
{
    public class Note
    {
        public string Guid { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string NotebookGuid { get; set; }
        // Milliseconds since 1970-01-01.
        public long Created { get; set; }
        public long Updated { get; set; }
    }

    public class Notebook
    {
        public string Guid { get; set; }
    }

    public class Data
    {
        public int Size { get; set; }
        public byte[] BodyHash { get; set; }
        public byte[] Body { get; set; }
    }
}

namespace Evernote.EDAM.NoteStore
{
    // No criteria: it matches every note.
    public class NoteFilter
    {
    }

    public class NoteList
    {
        public List<Evernote.EDAM.Type.Note> Notes { get; set; } = new List<Evernote.EDAM.Type.Note>();
    }
}
