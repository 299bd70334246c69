/*
 * Tests that the main form's settings round-trip through a registry key under the current user.
 * The first test writes values to the key and checks that opening the form fills its boxes and
 * checkbox. The second edits the boxes, clicks exit, and reads the key back. In both, FormHarness
 * opens the form and is disposed after the checks, and its Boxes collection must stay empty.
 */
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NUnit.Framework;

namespace SonicTagIntegrator.Tests
{
    [TestFixture]
    public class SettingsTests
    {
        private const string SettingsKey = @"Software\GarvaRio, Inc\QUARANO\Settings";

        [Test]
        public void StartLoadsTheSavedSettingsIntoTheBoxes()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
            {
                key.SetValue("UserId", "ABC");
                key.SetValue("SiteName", "Lower Weir");
                key.SetValue("TagVendor", "Vemco");
                key.SetValue("Activator", "Jo");
                key.SetValue("Tagger", "Sam");
                // The flag is stored as the string "True", and the checkbox is expected to be
                // ticked from it.
                key.SetValue("MnlActivation", "True");
            }
            using (var h = new FormHarness())
            {
                // The two arrays are compared in order, so each box name pairs with the value at
                // the same position.
                Assert.That(new[] { h["UserID"], h["SiteName"], h["TagVendor"], h["Activator"], h["Tagger"] },
                    Is.EqualTo(new[] { "ABC", "Lower Weir", "Vemco", "Jo", "Sam" }));
                Assert.That(h.Get<System.Windows.Forms.CheckBox>("chkBxMnlActivation").Checked, Is.True);
                Assert.That(h.Form.Text, Does.Contain("Version"));
                Assert.That(File.Exists(Db.DataDir + "SonicTagData65k.mdf"), Is.True);
                Assert.That(h.Boxes, Is.Empty);
            }
        }

        [Test]
        public void ExitSavesTheEditedSettings()
        {
            using (var h = new FormHarness())
            {
                h["UserID"] = "XYZ";
                h["SiteName"] = "Upper Dam";
                h["TagVendor"] = "Lotek";
                h["Activator"] = "Ann";
                h["Tagger"] = "Bob";
                h.Get<System.Windows.Forms.CheckBox>("chkBxMnlActivation").Checked = false;
                h.Click("btnExit");
                Assert.That(h.Boxes, Is.Empty);
            }
            // The key is read only after the harness is disposed, so it holds what the exit click
            // saved.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey))
            {
                // The cleared checkbox is expected to be saved as the string "False".
                Assert.That(new[] { "UserId", "SiteName", "TagVendor", "Activator", "Tagger", "MnlActivation" }.Select(n => key.GetValue(n)),
                    Is.EqualTo(new[] { "XYZ", "Upper Dam", "Lotek", "Ann", "Bob", "False" }));
            }
        }
    }
}
