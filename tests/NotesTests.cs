/*
 * Checks notes attached to records. Notes stored against a record's identifier load when the
 * record is opened. Adding or removing notes marks the record dirty, and those changes go out with
 * its save. A note copied with CopyNote becomes editable only once the notes edit permission is
 * granted.
 */
using System.Linq;
using GarroTix.Select.Client;
using GarroTix.Select.Client.Notes;
using Xunit;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    public class NotesTests
    {
        [Fact]
        public void AddedAndRemovedNotesAreSavedWithTheRecord()
        {
            using (ServerHost server = new ServerHost())
            {
                Record record = server.Host.NewCompleteRecord();
                server.Save(record);
                // The note is keyed by the IRecord type GUID plus the record ID, which is how it
                // shows up on the opened record.
                server.Host.Server.Notes.Save(new Note(null, new ObjectIdentifier(typeof(IRecord).GUID, record.ID)) { Content = "From the order" });

                Record opened = server.Open(record.ID);
                Assert.Equal(new[] { "From the order" }, opened.Notes.Select(n => n.Content));
                INote added = opened.NewNote();
                added.Content = "Called the seller";
                added.IsInternal = true;
                opened.Notes.Add(added);
                // Index 0 is the note loaded from the server, so removing it leaves only the added
                // one.
                opened.Notes.RemoveAt(0);
                Assert.True(opened.IsDirty);

                server.Save(opened);

                Assert.False(opened.IsDirty);
                // After the save only the added note remains, and reopening shows that its content
                // and internal flag were stored.
                Assert.Equal(new[] { added.ID }, opened.Notes.Select(n => n.ID));
                INote reread = server.Open(record.ID).Notes.Single();
                Assert.Equal("Called the seller", reread.Content);
                Assert.True(reread.IsInternal);
            }
        }

        [Fact]
        public void CopiedNoteIsEditableOnlyWithTheNotesEditPermission()
        {
            TestHost host = new TestHost();
            IRecord record = host.NewRecord();
            INote original = record.NewNote();
            original.Content = "Seller moved";

            // The copy gets a new ID and stays read-only until the permission is granted on the
            // system descriptor. IsEditable is read live: the same copy turns editable after the
            // grant.
            INote copy = record.CopyNote(original);

            Assert.Equal("Seller moved", copy.Content);
            Assert.NotEqual(original.ID, copy.ID);
            Assert.False(copy.IsEditable);
            host.Server.Security.Grant(GarroTix.Select.Client.Constants.SystemDescriptor, Constants.Permissions.Notes.Edit);
            Assert.True(copy.IsEditable);
            Assert.True(record.NotesAreEditable);
        }
    }
}
