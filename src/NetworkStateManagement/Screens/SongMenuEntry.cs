using System.IO;
using System.Xml.Serialization;
using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// A saved song in the songs menu; its text is the song's file name, "name.igr", in
    /// PlaybackMenuScreen.SongFolder.
    /// </summary>
    class SongMenuEntry : MainMenuEntry
    {
        public SongMenuEntry(string fileName)
            : base(fileName)
        {
        }

        public string FilePath
        {
            get { return Path.Combine(PlaybackMenuScreen.SongFolder, Text); }
        }

        /// <summary>
        /// Reads the notes SongNameScreen wrote.
        /// </summary>
        public NoteRecord[] Load()
        {
            using (FileStream stream = File.OpenRead(FilePath))
            {
                return (NoteRecord[])new XmlSerializer(typeof(NoteRecord[])).Deserialize(stream);
            }
        }
    }
}
