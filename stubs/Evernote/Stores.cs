// Stand-in for the EvernoteSharp wrapper and the Evernote service: the user store signs in
// anyone with a non-empty ID and password, and the note store keeps the notes in
// evernote-notes.xml in the working directory, read and written on each call.
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Evernote.EDAM.NoteStore;
using Evernote.EDAM.Type;

namespace Evernote.EDAM.UserStore
{
    public class UserStoreWrapper
    {
        /// <summary>
        /// Always reports a compatible client, unlike the Evernote service, which compares the
        /// client's protocol version with its own.
        /// </summary>
        public bool CheckVersion()
        {
            return true;
        }

        public void Authenticate(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                throw new UnauthorizedAccessException("Invalid username or password.");
            }
        }
    }
}

namespace EvernoteSharp
{
    public class StoreFactory
    {
        public StoreFactory(Uri serviceUri, string consumerKey, string consumerSecret)
        {
        }

        public Evernote.EDAM.UserStore.UserStoreWrapper CreateUserStore()
        {
            return new Evernote.EDAM.UserStore.UserStoreWrapper();
        }

        public NoteStoreWrapper CreateNoteStore()
        {
            return new NoteStoreWrapper();
        }
    }

    public class NoteStoreWrapper
    {
        private const string StoreFile = "evernote-notes.xml";
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(NoteList));
        private static readonly Notebook DefaultNotebook = new Notebook() { Guid = "default-notebook" };

        private static NoteList Load()
        {
            if (!File.Exists(StoreFile))
            {
                return new NoteList();
            }
            using (FileStream fs = File.OpenRead(StoreFile))
            {
                return (NoteList)Serializer.Deserialize(fs);
            }
        }

        private static void Save(NoteList notes)
        {
            using (FileStream fs = File.Create(StoreFile))
            {
                Serializer.Serialize(fs, notes);
            }
        }

        public NoteList FindNotes(NoteFilter filter, int offset, int maxNotes)
        {
            // The filter is ignored, so every note counts, unlike the Evernote service, which
            // returns only notes matching the filter.
            return new NoteList() { Notes = Load().Notes.Skip(offset).Take(maxNotes).ToList() };
        }

        public Note GetNote(string guid, bool withContent)
        {
            Note note = Load().Notes.FirstOrDefault(n => n.Guid == guid);
            if (note == null)
            {
                throw new ArgumentException("No note has the GUID " + guid + ".");
            }
            if (!withContent)
            {
                note.Content = null;
            }
            return note;
        }

        public void UpdateNote(Note note)
        {
            NoteList notes = Load();
            int index = notes.Notes.FindIndex(n => n.Guid == note.Guid);
            if (index < 0)
            {
                throw new ArgumentException("No note has the GUID " + note.Guid + ".");
            }
            notes.Notes[index] = note;
            Save(notes);
        }

        public Note CreateNote(Note note)
        {
            NoteList notes = Load();
            note.Guid = Guid.NewGuid().ToString();
            note.Created = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            notes.Notes.Add(note);
            Save(notes);
            return note;
        }

        public Notebook GetDefaultNotebook()
        {
            return DefaultNotebook;
        }
    }
}
