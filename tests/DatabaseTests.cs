/*
 * Drives the main form through FormHarness for features that use the database but not the
 * receiver: the Master List import and the Activation, Tagging and full CSV exports. Each test
 * seeds rows through Db, clicks a button or menu item, then checks the recorded boxes and the rows
 * or files left in the data folder.
 */
using System;
using System.IO;
using System.Linq;
using NUnit.Framework;

namespace SonicTagIntegrator.Tests
{
    [TestFixture]
    public class DatabaseTests
    {
        [SetUp]
        public void SetUp()
        {
            // Removes only rows whose FullID starts with T- in either case; other rows stay and
            // count in the full export.
            Db.Clear();
        }

        [Test]
        public void MasterListActivatesListedTagsAndKeepsAnExistingActivation()
        {
            Db.AddTag("9701", "T-701");
            Db.AddTag("9702", "T-702");
            // An earlier activation, which the import must leave as it is.
            Db.Exec("UPDATE tblSonicTagsField SET Activated = '2026-01-02 10:00', SiteName = 'Old Site', Activator = 'Old' WHERE Code = '9702'");
            File.WriteAllLines(Db.DataDir + "master_list.csv", new[]
            {
                "No,Species,Site,FullID,Date,Activator",
                "1,Chinook,Lower Weir,T-701,03/04/2026,Ann",
                "2,Chinook,Lower Weir,T-702,03/04/2026,Ann",
            });
            using (var h = new FormHarness())
            {
                h.Click("MasterList");
                Assert.That(h.Boxes, Is.EqualTo(new[] { "Done: Done updating the Master List." }));
            }
            var listed = Db.Row("9701");
            // Date fills Activated; Site and Activator fill SiteName and Activator.
            Assert.That(DateTime.Parse(listed["activated"]), Is.EqualTo(new DateTime(2026, 3, 4)));
            Assert.That(listed["sitename"] + "/" + listed["activator"], Is.EqualTo("Lower Weir/Ann"));
            var kept = Db.Row("9702");
            Assert.That(DateTime.Parse(kept["activated"]), Is.EqualTo(new DateTime(2026, 1, 2, 10, 0, 0)));
            Assert.That(kept["sitename"] + "/" + kept["activator"], Is.EqualTo("Old Site/Old"));
        }

        [Test]
        public void MasterListLineWithTooFewFieldsShowsError145()
        {
            // Three of the six header fields.
            File.WriteAllLines(Db.DataDir + "master_list.csv", new[] { "No,Species,Site,FullID,Date,Activator", "1,Chinook,Lower Weir" });
            using (var h = new FormHarness())
            {
                h.Click("MasterList");
                // Empty caption; only the error number is checked.
                Assert.That(h.Boxes.Single(), Does.StartWith(": Error 145:"));
            }
        }

        [Test]
        public void ActivationExportListsTodaysRowsOfTheUser()
        {
            // Lower-case FullID, written as T-711 in the expected export line.
            Db.AddTag("9711", "t-711");
            Db.AddTag("9712", "T-712");
            string now = DateTime.Now.ToString();
            Db.Exec("UPDATE tblSonicTagsField SET Activated = @p0::timestamp, SeqNumber = '4', UserID = 'TST', SiteName = 'Weir', TagVendor = 'Vemco', Period = '1.500', Activator = 'Ann', Comment = '08:15:30 fin clip' WHERE Code = '9711'", now);
            // Same day, other user: must not appear in the TST export.
            Db.Exec("UPDATE tblSonicTagsField SET Activated = @p0::timestamp, UserID = 'OTH', Comment = '08:15:30' WHERE Code = '9712'", now);
            // ACT_, UserID, date as MMddyy, then _00 for the day's first export; deleting it keeps
            // an older file from passing.
            string file = Db.DataDir + "ACT_TST" + Db.Today + "_00.csv";
            File.Delete(file);
            using (var h = new FormHarness())
            {
                h["UserID"] = "TST";
                h.Menu("activationToolStripMenuItem");
                Assert.That(h.Boxes, Is.EqualTo(new[] { "Done: Done exporting Activation csv file." }));
            }
            // Header, a line of eight commas, then one row: the Comment's leading time follows
            // today's date with .000 in ActivationDate, and the rest, leading space kept, becomes
            // Comments.
            Assert.That(File.ReadAllLines(file), Is.EqualTo(new[]
            {
                "SequenceNum, UserID, ActivationDate, SiteName, Code, TagVendor, Period, Activator, Comments",
                ",,,,,,,,",
                "4,TST," + DateTime.Now.ToString("MM/dd/yyyy") + " 08:15:30.000,Weir,T-711,Vemco,1.500,Ann, fin clip",
            }));
        }

        [Test]
        public void ManualExportChecksTheUserID()
        {
            string stem = Db.DataDir + "TAG_";
            foreach (string id in new[] { "X", "XY" }) File.Delete(stem + id + Db.Today + "_00.csv");
            using (var h = new FormHarness())
            {
                // Empty, one-letter and two-letter IDs each get a message; for XY the export still
                // runs, as the Done box and the file show.
                h["UserID"] = "";
                h.Menu("taggingToolStripMenuItem");
                h["UserID"] = "X";
                h.Menu("taggingToolStripMenuItem");
                // The one-letter ID wrote no file.
                Assert.That(File.Exists(stem + "X" + Db.Today + "_00.csv"), Is.False);
                h["UserID"] = "XY";
                h.Menu("taggingToolStripMenuItem");
                Assert.That(h.Boxes, Is.EqualTo(new[]
                {
                    "Export Error: Enter a UserID before exporting.",
                    "Export Error: UserID must be 3 characters long.",
                    "Export Error: UserID must be 3 characters long.",
                    "Done: Done exporting Tagging csv file.",
                }));
            }
            Assert.That(File.Exists(stem + "XY" + Db.Today + "_00.csv"), Is.True);
        }

        [Test]
        public void FullExportCopiesEveryRow()
        {
            Db.AddTag("9721", "T-721");
            Db.Exec("UPDATE tblSonicTagsField SET Period = '2.000', TUserID = 'TST', TSeqNumber = '7' WHERE Code = '9721'");
            string file = Db.DataDir + "DB_Copy_TST" + Db.Today + ".csv";
            using (var h = new FormHarness())
            {
                // Lower-case ID; the file name carries it as TST.
                h["UserID"] = "tst";
                h.Menu("fullExportToolStripMenuItem");
                Assert.That(h.Boxes, Is.EqualTo(new[] { "Done: Done creating the DB_Copy_****.csv Database file copy." }));
            }
            string[] lines = File.ReadAllLines(file);
            // Column order of the copy; the header ends with a comma, the data line below does
            // not.
            Assert.That(lines[0], Is.EqualTo("Code,FullID,Period,SeqNumber,UserID,Activated,Activator,Tagged,Tagger,SiteName,TagVendor,Comment,TComment,TSiteName,TUserID,TSeqNumber,"));
            // One line per row of the whole table, test rows or not.
            Assert.That(lines.Length - 1, Is.EqualTo(Db.Count()));
            Assert.That(lines, Has.Member("9721,T-721,2.000,,,,,,,,,,,,TST,7"));
        }
    }
}
