/*
 * Exercises ProgramTag, Tagged and End Tagging, which read tag frames from the serial port. Each
 * test starts with no test rows and an empty receiver.txt, puts codes in range by rewriting that
 * file, and drives the form through FormHarness, answering boxes through Answer and stepping
 * tagging sessions through OnTick, then checks boxes, fields, rows and exported files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace SonicTagIntegrator.Tests
{
    /// <summary>
    /// Buttons that talk to the receiver stand-in, which test.sh links at COM6 in the working
    /// folder and which sends frames for the tags listed in receiver.txt.
    /// </summary>
    [TestFixture]
    public class ReceiverTests
    {
        private static void InRange(params string[] codes)
        {
            // Each code goes in as one line with a period of 1.500, the value later found in the
            // Period column; no codes leaves the file empty.
            File.WriteAllLines("receiver.txt", codes.Select(code => code + " 1.500"));
        }

        /// <summary>
        /// A harness with the activation fields filled; the Comment's leading space makes it read
        /// hh:mm:ss ok once the time is put in front.
        /// </summary>
        private static FormHarness Activating(string userId)
        {
            var h = new FormHarness();
            h["UserID"] = userId;
            h["SiteName"] = "Weir";
            h["TagVendor"] = "Vemco";
            h["Activator"] = "Ann";
            h["Comment"] = " ok";
            return h;
        }

        /// <summary>
        /// Clicks Tagged with the tagging fields filled; step runs on every tick of the session
        /// with the harness and returns true to click End Tagging.
        /// </summary>
        private static void TaggingSession(FormHarness h, Func<bool> step)
        {
            h["UserID"] = "TST";
            h["SiteName"] = "Pool";
            h["Tagger"] = "Sam";
            // Caps the session at 60 seconds so a session that never ends fails the test instead
            // of hanging.
            var clock = Stopwatch.StartNew();
            bool ending = false;
            h.OnTick = () =>
            {
                // Acts only while End Tagging is enabled, that is once the session runs, and only
                // once, through the ending flag.
                if (!ending && h.Get<Button>("EndTagging").Enabled && (step() || clock.Elapsed.TotalSeconds > 60))
                {
                    ending = true;
                    // Posted rather than clicked here, because ending the session opens boxes that
                    // need ticks to be answered.
                    h.Later("EndTagging");
                }
            };
            // Returns only when the Tagged handler ends, so the whole session runs inside this
            // call.
            h.Click("Tagged");
            // 60 seconds or more means the timeout, not step, ended the session.
            Assert.That(clock.Elapsed.TotalSeconds, Is.LessThan(60), "the session did not reach its end");
        }

        [SetUp]
        public void SetUp()
        {
            Db.Clear();
            InRange();
        }

        [Test]
        public void ProgramTagActivatesTwoTagsInSequence()
        {
            Db.AddTag("9731", "t-731");
            Db.AddTag("9741", "t-741");
            // Lower-case user and FullID; the row and the fields show them in upper case.
            using (var h = Activating("tst"))
            {
                InRange("9731");
                h.Click("ProgramTag");
                Assert.That(h["TagID"], Is.EqualTo("T-731"));
                Assert.That(Clipboard.GetText(), Is.EqualTo("T-731"));
                InRange("9741");
                h.Click("ProgramTag");
                Assert.That(h.Boxes, Is.Empty);
            }
            var first = Db.Row("9731");
            Assert.That(first["activated"], Is.Not.Empty);
            // Sequence 1 for the first activation, the receiver's period, and the user
            // upper-cased.
            Assert.That(new[] { first["seqnumber"], first["userid"], first["sitename"], first["tagvendor"], first["period"], first["activator"] },
                Is.EqualTo(new[] { "1", "TST", "Weir", "Vemco", "1.500", "Ann" }));
            Assert.That(first["comment"], Does.Match(@"^\d\d:\d\d:\d\d ok$"));
            Assert.That(Db.Row("9741")["seqnumber"], Is.EqualTo("2"));
        }

        [Test]
        public void ProgramTagRefusesMissingFieldsAndUnknownCodes()
        {
            Db.AddTag("9751", "T-751");
            InRange("9751");
            using (var h = Activating("TST"))
            {
                // With Activator empty the button stops at the message and nothing is activated.
                h["Activator"] = "";
                h.Click("ProgramTag");
                Assert.That(h.Boxes, Is.EqualTo(new[] { "Error: UserID, SiteName and Activator can't be missing. Please fill them in." }));
            }
            Assert.That(Db.Row("9751")["activated"], Is.Empty);
            InRange("9759");
            using (var h = Activating("TST"))
            {
                h.Click("ProgramTag");
                Assert.That(h.Boxes.First(), Does.StartWith(": Error 112:"));
            }
        }

        [Test]
        public void ProgramTagEndsWhenNoVersionOrNoCountableCodeComes()
        {
            Db.AddTag("9791", "T-791");
            // With only this line in receiver.txt, the first click must leave the port closed.
            File.WriteAllText("receiver.txt", "mute\n");
            using (var h = Activating("TST"))
            {
                h.Click("ProgramTag");
                Assert.That(h.Get<SerialPort>("pingerCom").IsOpen, Is.False);
                // Only frames of the code that is never accepted; were the read loop still going
                // after them, the tag that comes in range later would be activated.
                InRange(Enumerable.Repeat("15151515", 8).ToArray());
                // The timer fires once, 20 seconds in, and is disposed when the click returns.
                using (new System.Threading.Timer(state => InRange("9791"), null, 20000, System.Threading.Timeout.Infinite))
                    h.Click("ProgramTag");
                Assert.That(h.Boxes, Is.EqualTo(new[] { "No Data: Receving no data on this com port or data received is unreadable.", "Done: Not Successful." }));
            }
            // 9791 stayed unactivated, so the second click had stopped reading before it came in
            // range.
            Assert.That(Db.Row("9791")["activated"], Is.Empty);
        }

        [Test]
        public void ProgramTagOnAnActivatedTagAsksQuestion()
        {
            Db.AddTag("9761", "T-761");
            // A prior activation makes ProgramTag ask Question.
            Db.Exec("UPDATE tblSonicTagsField SET Activated = '2026-01-02 10:00', Activator = 'Old' WHERE Code = '9761'");
            InRange("9761");
            using (var h = Activating("TST"))
            {
                // No leaves the fields blank and the row as it was.
                h.Answer = box => box is Question ? DialogResult.No : DialogResult.OK;
                h.Click("ProgramTag");
                Assert.That(h["TagID"] + h["Code"] + h["DateActivated"], Is.Empty);
                Assert.That(Db.Row("9761")["activator"], Is.EqualTo("Old"));
                // Yes activates again with the current fields.
                h.Answer = box => box is Question ? DialogResult.Yes : DialogResult.OK;
                h.Click("ProgramTag");
                // Question has no message text, so the harness records its type name after the
                // caption.
                Assert.That(h.Boxes, Is.EqualTo(new[] { "Tag Already Activated: Question", "Tag Already Activated: Question" }));
            }
            Assert.That(Db.Row("9761")["activator"], Is.EqualTo("Ann"));
        }

        [Test]
        public void UserIDChangeAfterActivationExportsThePreviousUser()
        {
            Db.AddTag("9771", "T-771");
            InRange("9771");
            // Removes earlier TSA activation files so the export's name is known.
            foreach (string old in Directory.GetFiles(Db.DataDir, "ACT_TSA*")) File.Delete(old);
            using (var h = Activating("TSA"))
            {
                h.Click("ProgramTag");
                // Enter then Leave, as the events would raise them, with the ID changed between;
                // the export is expected for TSA, the ID held before the change.
                h.Raise("UserID_Enter");
                h["UserID"] = "TSB";
                h.Raise("UserID_Leave");
                Assert.That(h.Boxes, Is.EqualTo(new[] { "Done: Done exporting Activation csv file." }));
            }
            string[] lines = File.ReadAllLines(Db.DataDir + "ACT_TSA" + Db.Today + "_01.csv");
            Assert.That(lines.Length, Is.EqualTo(3));
            Assert.That(lines[2], Does.StartWith("1,TSA,").And.Contains(",Weir,T-771,Vemco,1.500,Ann, ok"));
        }

        [Test]
        public void SerialPortMenuChoiceIsUsedByProgramTag()
        {
            Db.AddTag("9781", "T-781");
            InRange("9781");
            // The port moves to COM9 in the working folder, so activation succeeds only through
            // the port the menu saves.
            File.Move("COM6", "COM9");
            try
            {
                using (var h = Activating("TST"))
                {
                    h.Answer = box =>
                    {
                        // Types COM9 into the dialog's only combo box before answering OK, which
                        // saves it.
                        box.Controls.OfType<ComboBox>().Single().Text = "COM9";
                        return DialogResult.OK;
                    };
                    h.Menu("serialPortToolStripMenuItem");
                    h.Answer = box => DialogResult.OK;
                    h.Click("ProgramTag");
                    // The port dialog is a plain Form, so its type name is recorded; ProgramTag
                    // shows no box.
                    Assert.That(h.Boxes, Is.EqualTo(new[] { "Serial Port: Form" }));
                }
                Assert.That(Db.Row("9781")["activated"], Is.Not.Empty);
            }
            finally
            {
                // Puts the port back and deletes the saved PingerPort value, so later tests use
                // the COM6 default; false keeps a missing value from throwing.
                File.Move("COM9", "COM6");
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\GarvaRio, Inc"))
                    key.DeleteValue("PingerPort", false);
            }
        }

        [Test]
        public void TaggingSessionTagsTwoTagsAndEndTaggingExportsThem()
        {
            foreach (string code in new[] { "9811", "9821" })
            {
                Db.AddTag(code, "T-" + code);
                // Activated beforehand so tagging accepts them.
                Db.Exec("UPDATE tblSonicTagsField SET Activated = '2026-01-02 10:00' WHERE Code = @p0", code);
            }
            foreach (string old in Directory.GetFiles(Db.DataDir, "TAG_TST*")) File.Delete(old);
            InRange("9811");
            using (var h = new FormHarness())
            {
                // Expected later after the time stamp in TComment.
                h["Comment"] = "pit";
                bool exitTried = false;
                TaggingSession(h, () =>
                {
                    // The session ends once the second tag is tagged.
                    if (Db.Row("9821")["tagged"] != "") return true;
                    // After the first tag, once: bring 9821 in range and press Exit mid-session,
                    // which must refuse with a message.
                    if (Db.Row("9811")["tagged"] != "" && !exitTried)
                    {
                        exitTried = true;
                        InRange("9821");
                        h.Later("btnExit");
                    }
                    return false;
                });
                Assert.That(h.Boxes, Is.EqualTo(new[]
                {
                    ": You need to end your Tagging session before you can Exit this application.",
                    "Ended: Tagging Session has Ended. Tagging File will be Exported.",
                    "Done: Done exporting Tagging csv file.",
                }));
            }
            // Tagging order gives 9811 sequence 1 and 9821 sequence 2.
            foreach (var tag in new[] { Tuple.Create("9811", "1"), Tuple.Create("9821", "2") })
            {
                var row = Db.Row(tag.Item1);
                Assert.That(new[] { row["period"], row["tagger"], row["tsitename"], row["tuserid"], row["tseqnumber"] },
                    Is.EqualTo(new[] { "1.500", "Sam", "Pool", "TST", tag.Item2 }));
                Assert.That(row["tcomment"], Does.Match(@"^\d\d:\d\d:\d\d pit$"));
            }
            string[] lines = File.ReadAllLines(Db.DataDir + "TAG_TST" + Db.Today + "_01.csv");
            // Data lines start after the header and comma lines; the fifth field holds the FullID.
            Assert.That(lines.Skip(2).Select(line => line.Split(',')[4]), Is.EquivalentTo(new[] { "T-9811", "T-9821" }));
        }

        [Test]
        public void TaggingANeverActivatedTagNeedsManualActivationAndAnUnknownCodeIsSkipped()
        {
            Db.AddTag("9831", "T-9831");
            Db.AddTag("9841", "T-9841");
            InRange("9831");
            using (var h = new FormHarness())
            {
                // Without manual activation, a never activated tag is refused.
                h.Get<CheckBox>("chkBxMnlActivation").Checked = false;
                TaggingSession(h, () =>
                {
                    if (Db.Row("9841")["tagged"] != "") return true;
                    // After the refusal box, turn manual activation on and bring in 9849, which
                    // has no row; its error box is the second.
                    if (h.Boxes.Count == 1 && !h.Get<CheckBox>("chkBxMnlActivation").Checked)
                    {
                        h.Get<CheckBox>("chkBxMnlActivation").Checked = true;
                        InRange("9849");
                    }
                    if (h.Boxes.Count == 2) InRange("9841");
                    return false;
                });
                Assert.That(h.Boxes.First(), Is.EqualTo("Activation Error: Tag HAS NOT been activated. Can't use this tag now."));
                Assert.That(h.Boxes[1], Does.StartWith(": Error 162:"));
            }
            Assert.That(Db.Row("9831")["tagged"], Is.Empty);
            var offline = Db.Row("9841");
            Assert.That(offline["activated"], Is.Not.Empty);
            // With manual activation on, tagging an unactivated tag activates it with Offline as
            // activator.
            Assert.That(offline["activator"], Is.EqualTo("Offline"));
            // Neither the refused tag nor the code with no row took a sequence number.
            Assert.That(offline["tseqnumber"], Is.EqualTo("1"));
        }

        [Test]
        public void TaggingATaggedTagAsksTagQuestion()
        {
            Db.AddTag("9851", "T-9851");
            Db.Exec("UPDATE tblSonicTagsField SET Tagged = '2026-01-02 10:00', Tagger = 'Old' WHERE Code = '9851'");
            InRange("9851");
            using (var h = new FormHarness())
            {
                // Manual activation on, as the row was never activated, and Yes to TagQuestion.
                h.Get<CheckBox>("chkBxMnlActivation").Checked = true;
                h.Answer = box => box is TagQuestion ? DialogResult.Yes : DialogResult.OK;
                // Ends once the row carries the session's tagger.
                TaggingSession(h, () => Db.Row("9851")["tagger"] == "Sam");
                Assert.That(h.Boxes.First(), Is.EqualTo("Tag Already Tagged: TagQuestion"));
            }
            var row = Db.Row("9851");
            Assert.That(DateTime.Parse(row["tagged"]).Date, Is.EqualTo(DateTime.Today));
            Assert.That(row["activator"], Is.EqualTo("Offline"));
        }
    }
}
