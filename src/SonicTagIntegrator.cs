/*
 * Drives a form that reads tag codes from a receiver on a serial port and records activation and
 * tagging in the local SQL Server Express table tblSonicTagsField. ProgramTag_Click sends the
 * activation command sequence through PingerActivateTag, then reopens the port and calls
 * GetCodeAndPeriod until one code has been read three times with a period, and finally looks the
 * code up and updates its activation columns. Tagged_Click runs a polling loop on the UI thread,
 * kept responsive by Application.DoEvents, that confirms codes the same way and writes tagging
 * columns until EndTagging_Click disables EndTagging and exports a CSV. Both loops share
 * pingerCom, iCnt, codeFound, pingerReadCorrectCodes and strSeqNum with GetCodeAndPeriod, which
 * updates them in place. Settings are read from the registry in the constructor and written back
 * only by btnExit_Click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;
using System.Reflection;
using System.IO;
using System.IO.Ports;

using Microsoft.Win32;

namespace SonicTagIntegrator
{
    public partial class SonicTagIntegrator : Form
    {
        /// <summary>
        /// Set true by ProgramTag_Click and false by Tagged_Click. Tagged_Click and btnExit_Click
        /// read it to decide whether an activation session is still open and must be closed out
        /// through newUserID, which also checks it before exporting.
        /// </summary>
        private bool fActivation;
        public enum ComPortStatus
        {
            eComPortUnavailable,
            eComPortAvailable
        };
        /// <summary>
        /// Export receives these as ints. Only the Full plus DatabaseCopy pair uses Full, and
        /// Export's column switch has no Full case, so the Full branches rely on fixed column names
        /// instead.
        /// </summary>
        public enum eMode
        {
            Activation,
            Tagging,
            Full
        };
        /// <summary>
        /// Manual comes from the Export menu items. Automatic comes from EndTagging_Click and
        /// newUserID and depends on TagSessionStartTime. DatabaseCopy is used only for the full
        /// table dump.
        /// </summary>
        public enum eExportOption
        {
            Manual,
            Automatic,
            DatabaseCopy
        };

        /// <summary>
        /// Scratch holder for the numbered error text ("Error 102:" and so on) shown in message
        /// boxes; nothing reads it afterwards.
        /// </summary>
        private string strMsg;
        /// <summary>
        /// Next sequence number, kept as text. After each successful database update it is parsed
        /// with Convert.ToInt16 and incremented. newUserID and EndTagging_Click reset it to "1".
        /// </summary>
        private string strSeqNum;
        /// <summary>
        /// Name passed to PortTools to save and look up the receiver's port.
        /// </summary>
        private string strPingerPort;
        /// <summary>
        /// Number of reads of the current code taken while Period was non-empty. A value of 3 or
        /// more counts as a confirmed code for both activation and tagging.
        /// </summary>
        private int pingerReadCorrectCodes;
        /// <summary>
        /// First code seen in the current run. An empty value means no code yet. GetCodeAndPeriod
        /// compares each new read against it.
        /// </summary>
        private string codeFound = "";
        /// <summary>
        /// Fixed at 19200 baud, 8 data bits, no parity and one stop bit. The port name is replaced
        /// from the saved setting before each Open, and ProgramTag_Click replaces the whole object.
        /// </summary>
        private SerialPort pingerCom = new SerialPort("COM6", 19200, Parity.None, 8, StopBits.One);
        /// <summary>
        /// Stores and returns the receiver port name. Every lookup passes "COM6" as the second
        /// argument.
        /// </summary>
        private PortTools Pt = new PortTools();
        /// <summary>
        /// Loop counter shared with GetCodeAndPeriod. In activation mode that method sets it back
        /// to 0 on each matching read, and in either mode it forces the counter to 150 once the
        /// code is confirmed.
        /// </summary>
        private int iCnt;
        /// <summary>
        /// UserID as it was when the box was entered or when a session was closed. Automatic
        /// activation exports name their file after it, and btnExit_Click saves it when UserID is
        /// blank.
        /// </summary>
        public string oldUserID;

        // Application key used for the settings in the registry
        public string m_sAppText = "QUARANO";

        #region Methods
        // Enter initialization information that we need here.
        public SonicTagIntegrator()
        {
            // Must run before the lines below, which touch controls that it creates.
            InitializeComponent();
            
            // label2 marks a completed database update and label11 marks reading in progress; both
            // start hidden.
            this.label2.Visible = false;
            this.label11.Visible = false;

            strSeqNum = "1";
            UserID.Text = "";
            SiteName.Text = "";
            Activator.Text = "";
            Comment.Text = "";
            // Key under which PortTools keeps the receiver's port name.
            strPingerPort = "PingerPort";
            // Start of the current session. Automatic exports select rows whose date column is at
            // or after this text.
            TagSessionStartTime.Text = System.DateTime.Now.ToString();

            // Make needed directories
            MakeNeededDirs();

            // Opens HKCU\Software and the vendor, application and Settings keys beneath it,
            // creating any that are missing, then fills the form from the stored values. A missing
            // value reads as null, which leaves the text box empty.
            try
            {
                RegistryPermission r = new RegistryPermission(
                    RegistryPermissionAccess.AllAccess,
                    @"HKEY_CURRENT_USER\Software\0");

                RegistryKey key = Registry.CurrentUser;
                RegistryKey subkey;
                subkey = key.OpenSubKey("Software", true);
                // CreateSubKey opens the key if it exists, so this chain runs the same on first
                // and later starts.
                subkey = subkey.CreateSubKey("GarvaRio, Inc");
                subkey = subkey.CreateSubKey(this.m_sAppText);
                RegistryKey settingsSubKey = subkey.CreateSubKey("Settings");

                // Get data from registry
                this.UserID.Text = (string)settingsSubKey.GetValue("UserId");
                this.SiteName.Text = (string)settingsSubKey.GetValue("SiteName");
                this.TagVendor.Text = (string)settingsSubKey.GetValue("TagVendor");
                this.Activator.Text = (string)settingsSubKey.GetValue("Activator");
                this.Tagger.Text = (string)settingsSubKey.GetValue("Tagger");
                // btnExit_Click stores the checkbox as the text "True" or "False". A missing value
                // therefore leaves manual activation off.
                if ((string)settingsSubKey.GetValue("MnlActivation") == "True")
                    this.chkBxMnlActivation.Checked = true;
                else
                    this.chkBxMnlActivation.Checked = false;

                settingsSubKey.Close();
            }
            catch (Exception e)
            {
                // Construction still finishes, so the form opens with whatever fields were filled
                // before the failure.
                this.strMsg = "Error 102:" + e.Message;
                MessageBox.Show(this.strMsg);
            }
            // Appends the assembly version, as produced by AssemblyVersion, to the designer's
            // window title.
            this.Text = this.Text + string.Format("          Version {0}", this.AssemblyVersion);
        }

        /// <summary>
        /// Returns the first AssemblyTitleAttribute if it is non-empty; otherwise falls back to the
        /// file name in the assembly's CodeBase, which is a URI, with the extension removed.
        /// </summary>
        public string AssemblyTitle
        {
            get
            {
                // Get all Title attributes on this assembly
                object[] attributes =
                    Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                if (attributes.Length > 0)
                {
                    // Select the first one
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // If it is not an empty string, return it
                    if (titleAttribute.Title != "")
                        return titleAttribute.Title;
                }

                return (Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase));
            }
        }

        public string AssemblyVersion
        {
            get
            {
                // Version of the running assembly's name, formatted by Version.ToString.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public string AssemblyDescription
        {
            get
            {
                // Get all Description attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                // If there aren't any Description attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Description attribute, return its value
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                // Get all Product attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // If there aren't any Product attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Product attribute, return its value
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                // Get all Copyright attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                // If there aren't any Copyright attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Copyright attribute, return its value
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                // Get all Company attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                // If there aren't any Company attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Company attribute, return its value
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion

        /// <summary>
        /// Opens the port with a 25 s read timeout, writes "R", waits for "Select...", writes "A",
        /// then waits in order for "Tag", "Pulses" and a following "s". The result is true only if
        /// every marker arrives before a timeout. If Open fails, its message shows, the writes
        /// below throw, and the result is false. The port is always closed before returning,
        /// because ProgramTag_Click opens it again.
        /// </summary>
        private bool PingerActivateTag()
        {
            Boolean bRetVal = false;

            try
            {
                // Re-reads the saved name so that a change made through the Serial Port menu takes
                // effect here.
                pingerCom.PortName = Pt.GetSavedPort(strPingerPort, "COM6");
                // Each ReadTo below may wait up to 25 s, so a silent receiver can hold the UI for
                // that long per step.
                pingerCom.ReadTimeout = 25000;
                pingerCom.Open();
            }
            catch (Exception e)
            {
                MessageBox.Show("Error ActivateTag 1: " + e.Message);
            }

            try
            {
                label11.Text = "Activating Tag...";
                label11.Visible = true;
                Refresh();
                // Calls to Refresh keep the status label painted, since this runs on the UI thread
                // with no message pumping.
                pingerCom.Write("R");
                pingerCom.ReadTo("Select...");
                Refresh();
                pingerCom.Write("A");
                pingerCom.ReadTo("Tag");
                Refresh();
                pingerCom.ReadTo("Pulses");
                Refresh();
                pingerCom.ReadTo("s");
                Refresh();
                bRetVal = true;
            }
            catch (Exception)
            {
                Refresh();
            }
            // The text stays on label11 after it is hidden here. GetCodeAndPeriod(true) later
            // shows label11 again with this message while reads continue.
            label11.Text = "Code read fewer than 3 times... Still Trying";
            label11.Visible = false;
            Refresh();
            pingerCom.Close();
            // Gives a 600 ms pause between closing and the caller's immediate reopen of the same
            // port.
            System.Threading.Thread.Sleep(600);

            return bRetVal;
        }

        /// <summary>
        /// Runs one activation end to end on the UI thread: clear the display, validate fields,
        /// activate through the receiver, confirm the code by repeated reads, look the code up,
        /// then write the activation columns. It returns early at each failure with a message,
        /// leaving strSeqNum unchanged.
        /// </summary>
        private void ProgramTag_Click(object sender, EventArgs e)
        {
            string strSql = "";
            string strConn = "";
            // Marks an open activation session so that Tagged_Click and btnExit_Click close it
            // out, and newUserID can export it.
            fActivation = true;
            pingerReadCorrectCodes = 0;
            codeFound = "";
            label2.Visible = false;
            label11.Visible = false;
            Code.Text = "";
            TagID.Text = "";
            Period.Text = "";
            DateActivated.Text = "";
            SeqNumber.Text = strSeqNum;
            Refresh();
            // Checked after the display is cleared, so a rejected click still wipes the previous
            // result.
            if (UserID.Text == "" || SiteName.Text == "" || Activator.Text == "")
            {
                MessageBox.Show("UserID, SiteName and Activator can't be missing. Please fill them in.", "Error");
                return;
            }

            pingerReadCorrectCodes = 0;
            codeFound = "";
            // Cleared early so that a failed run leaves no earlier TagID on the clipboard; it is
            // set again only after a successful update.
            Clipboard.Clear();
            // A fresh SerialPort instance; the port name is taken from the saved setting just
            // below.
            pingerCom = new SerialPort("COM6", 19200, Parity.None, 8, StopBits.One);
            pingerCom.PortName = Pt.GetSavedPort(strPingerPort, "COM6");
            if (!PingerActivateTag())
            {
                strMsg = "Error 90: Unable to activate the Tag! Check Pinger Dish and/or Tag.";
                MessageBox.Show(strMsg);
                return;
            }
            pingerCom.ReadTimeout = 6500;
            // The write timeout bounds any write to the port. Reads in this phase use the two
            // timeouts set around the Version wait.
            pingerCom.WriteTimeout = 1500;
            pingerCom.Open();
            // Counts frames and timeouts toward the limit of 150 in the loop below.
            iCnt = 0;
            // Waits up to 6.5 s for the receiver's Version text before frames are parsed; frame
            // reads after it use 1.5 s.
            try
            {
                pingerCom.ReadTo("Version");
            }
            catch (TimeoutException)
            {
                MessageBox.Show("Receving no data on this com port or data received is unreadable.", "No Data");
                pingerCom.Close();
                return;
            }
            pingerCom.ReadTimeout = 1500;
            // A frame adds 1, but each matching read resets the counter to 0, so reads continue
            // while the same code keeps arriving. A timeout before any code adds 4: 38 timeouts of
            // 1.5 s (about 57 s) reach 152 and end with the No Data message. After a code has been
            // seen, each timeout adds only 1.
            while (iCnt < 150)
            {
                try
                {
                    GetCodeAndPeriod(true);
                    iCnt++;
                }
                catch (TimeoutException)
                {
                    iCnt++;
                    if (codeFound == "")
                    {
                        iCnt+=3;
                    }
                    // Once a code has been seen, running out the count ends the loop quietly, and
                    // the result is decided by the check on pingerReadCorrectCodes below.
                    if (iCnt >= 150 && codeFound == "")
                    {
                        MessageBox.Show("Receving no data on this com port or data received is unreadable.", "No Data");
                        label2.Visible = false;
                        label11.Visible = false;
                        Refresh();
                        pingerCom.Close();
                        return;
                    }
                }
            }
            pingerCom.Close();
            // Fewer than three counted reads of the same code means the code is not confirmed, so
            // nothing is written.
            if (pingerReadCorrectCodes < 3)
            {
                label2.Visible = false;
                label11.Visible = false;
                Refresh();
                MessageBox.Show("Not Successful.", "Done");
                return;
            }
            System.Data.SqlClient.SqlConnection conn2 = null;
            try
            {
                // A code with no row shows Error 112 and ends the activation.
                strSql = "SELECT FullID, Activator, Activated FROM tblSonicTagsField WHERE Code = @Code";
                // Attaches the data file from the fixed data folder as a user instance. The same
                // string is built in Tagged_Click and written out in Export and MasterList_Click,
                // so a change to the path must be made in all four places.
                strConn = "Data Source=.\\SQLEXPRESS;AttachDbFilename='C:\\GarvaRio, Inc.\\Sonic\\Data";
                strConn = strConn + "\\SonicTagData65k.mdf';Integrated Security=True;User Instance=True; ";
                strConn = strConn + "Database=SonicTagData65k";
                conn2 = new System.Data.SqlClient.SqlConnection(strConn);
                conn2.Open();
                System.Data.SqlClient.SqlCommand command2 = new System.Data.SqlClient.SqlCommand(strSql, conn2);
                command2.CommandType = CommandType.Text;
                // Code.Text holds the last code parsed by GetCodeAndPeriod, and it is passed as a
                // parameter.
                command2.Parameters.AddWithValue("@Code", Code.Text);
                System.Data.SqlClient.SqlDataReader dr = command2.ExecuteReader();
                dr.Read();
                TagID.Text = Convert.ToString(dr["FullID"]);
                // Upper-cased because this text is later put on the clipboard and written to the
                // row's exports.
                TagID.Text = TagID.Text.ToUpper();
                DateActivated.Text = Convert.ToString(dr["Activated"]);
                dr.Close();
                conn2.Close();
            }
            catch (Exception ex)
            {
                if (conn2 != null) conn2.Close();
                strMsg = "Error 112:" + ex.Message;
                MessageBox.Show(strMsg);
                return;
            }
            // An Activated value on the row means the tag was activated before. The modal Question
            // dialog then decides, and only Yes overwrites the row.
            if (DateActivated.Text != "")
            {
                Question Q = new Question();
                Q.ShowDialog();
                if (Q.DialogResult == DialogResult.Yes)
                {
                    try
                    {
                        // Sets every activation column for the row whose Code matches; the text
                        // boxes supply the values.
                        strSql = "UPDATE tblSonicTagsField SET Activated = @Activated";
                        strSql = strSql + ", SeqNumber = @SeqNumber, UserID = @UserID";
                        strSql = strSql + ", SiteName = @SiteName, TagVendor = @TagVendor";
                        strSql = strSql + ", Period = @Period";
                        strSql = strSql + ", Activator = @Activator, Comment = @Comment";
                        strSql = strSql + " WHERE Code = @Code";
                        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(strConn);
                        conn.Open();
                        System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(strSql, conn);
                        command.CommandType = CommandType.Text;
                        // Stored as culture-formatted text. Export later parses it back with
                        // Convert.ToDateTime under the same culture rules.
                        command.Parameters.AddWithValue("@Activated", System.DateTime.Now.ToString());
                        command.Parameters.AddWithValue("@SeqNumber", SeqNumber.Text);
                        command.Parameters.AddWithValue("@UserID", UserID.Text.ToUpper());
                        command.Parameters.AddWithValue("@SiteName", SiteName.Text);
                        command.Parameters.AddWithValue("@TagVendor", TagVendor.Text);
                        command.Parameters.AddWithValue("@Period", Period.Text);
                        command.Parameters.AddWithValue("@Activator", Activator.Text);
                        // The HH:mm:ss prefix is always 8 characters, and Export splits it off by
                        // position. For example, the stored text "09:15:30Reef" becomes the time
                        // 09:15:30 and the comment "Reef".
                        command.Parameters.AddWithValue("@Comment", System.DateTime.Now.ToString("HH:mm:ss") + Comment.Text);
                        command.Parameters.AddWithValue("@Code", Code.Text);
                        command.ExecuteNonQuery();
                        conn.Close();
                        DateActivated.Text = System.DateTime.Now.ToString();
                        // Advanced only after the update succeeds, so failed or declined
                        // activations do not use up a number.
                        strSeqNum = System.Convert.ToString(Convert.ToInt16(strSeqNum) + 1);

                        Clipboard.Clear();
                        // Leaves the FullID on the clipboard, ready to paste elsewhere.
                        Clipboard.SetText(TagID.Text);
                        label2.Visible = true;
                        label11.Visible = false;
                        Refresh();
                    }
                    catch (Exception ex)
                    {
                        strMsg = "Error 122:" + ex.Message;
                        MessageBox.Show(strMsg);
                    }
                }
                else
                {
                    // A No answer discards the displayed result and leaves the row and the
                    // sequence number untouched.
                    Code.Text = "";
                    TagID.Text = "";
                    DateActivated.Text = "";
                    Refresh();
                    return;
                }
            }
            else
            {
                try
                {
                    // Same update as the re-activation branch. Error 132 instead of 122 tells the
                    // two paths apart.
                    strSql = "UPDATE tblSonicTagsField SET Activated = @Activated";
                    strSql = strSql + ", SeqNumber = @SeqNumber, UserID = @UserID";
                    strSql = strSql + ", SiteName = @SiteName, TagVendor = @TagVendor";
                    strSql = strSql + ", Period = @Period";
                    strSql = strSql + ", Activator = @Activator, Comment = @Comment";
                    strSql = strSql + " WHERE Code = @Code";
                    System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(strConn);
                    conn.Open();
                    System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(strSql, conn);
                    command.CommandType = CommandType.Text;
                    command.Parameters.AddWithValue("@Activated", System.DateTime.Now.ToString());
                    command.Parameters.AddWithValue("@SeqNumber", SeqNumber.Text);
                    command.Parameters.AddWithValue("@UserID", UserID.Text.ToUpper());
                    command.Parameters.AddWithValue("@SiteName", SiteName.Text);
                    command.Parameters.AddWithValue("@TagVendor", TagVendor.Text);
                    command.Parameters.AddWithValue("@Period", Period.Text);
                    command.Parameters.AddWithValue("@Activator", Activator.Text);
                    command.Parameters.AddWithValue("@Comment", System.DateTime.Now.ToString("HH:mm:ss") + Comment.Text);
                    command.Parameters.AddWithValue("@Code", Code.Text);
                    command.ExecuteNonQuery();
                    conn.Close();
                    DateActivated.Text = System.DateTime.Now.ToString();
                    strSeqNum = System.Convert.ToString(Convert.ToInt16(strSeqNum) + 1);

                    Clipboard.Clear();
                    Clipboard.SetText(TagID.Text);
                    label2.Visible = true;
                    label11.Visible = false;
                    Refresh();
                }
                catch (Exception ex)
                {
                    strMsg = "Error 132:" + ex.Message;
                    MessageBox.Show(strMsg);
                }
            }
        }

        /// <summary>
        /// Parses one receiver frame. The code is the text between "Code=" and " CRC". The period
        /// comes from the line after the rest of that line: it is split on '=', and the first five
        /// characters of the part containing "s " (for "PI=") or " sec" (for "PRI=") are taken. For
        /// example, "PI=2.000s x" splits into "PI" and "2.000s x", giving "2.000". The method then
        /// updates the match count, and in tagging mode it resets the display when a different tag
        /// appears. Timeouts propagate to the caller's loop.
        /// </summary>
        public void GetCodeAndPeriod(Boolean _Activate)
        {
            int iTemp = 0;
            // Discards everything up to and including "Code=", so partial frames left in the
            // buffer are skipped.
            string strHold = pingerCom.ReadTo("Code=");
            strHold = pingerCom.ReadTo(" CRC");
            Code.Text = strHold;
            if (_Activate)
            {
                label11.Visible = true;
                Refresh();
            }
            // The first ReadLine finishes the code line, and the second reads the line expected to
            // carry the period.
            strHold = pingerCom.ReadLine();
            strHold = pingerCom.ReadLine();
            if (strHold.Contains("PI="))
            {
                string[] subs = strHold.Split('=');
                for (iTemp = 0; iTemp < subs.Length; iTemp++)
                {
                    if (subs[iTemp].Contains("s ")) strHold = subs[iTemp].Substring(0, 5);
                }
            }
            else if (strHold.Contains("PRI="))
            {
                string[] subs = strHold.Split('=');
                for (iTemp = 0; iTemp < subs.Length; iTemp++)
                {
                    if (subs[iTemp].Contains(" sec")) strHold = subs[iTemp].Substring(0, 5);
                }
            }
            // Period is updated only when the extracted text has no "??" and no ":". A line in
            // another format therefore leaves the previous Period, which is blank at the start of
            // a run and so keeps the first reads from counting.
            if ((!strHold.Contains("??")) && (!strHold.Contains(":")))
            {
                Period.Text = strHold;
                Refresh();
            }
            // A read counts when it is the first code or equals codeFound, is not 15151515, and
            // Period is non-empty. The value 15151515 is never counted and is shown as ????.
            if (codeFound == "" || codeFound == Code.Text)
            {
                if (Code.Text != "15151515")
                {
                    if (Period.Text != "") pingerReadCorrectCodes++;
                    if (codeFound == "") codeFound = Code.Text;
                    if (_Activate) iCnt = 0;
                }
                else
                {
                    Code.Text = "????";
                    Refresh();
                }
            }
            else
            {
                // Different codes that share their first three characters are ignored: no count
                // and no reset. For example, with codeFound "12345678", a read of "12399999"
                // changes nothing.
                string strCodeStart, strFoundStart;
                strCodeStart = Code.Text.Substring(0, 3);
                strFoundStart = codeFound.Substring(0, 3);
                if (strCodeStart != strFoundStart)
                {
                    if (Code.Text != "15151515")
                    {
                        if (_Activate)
                        {
                            // In activation, a new prefix clears the count only while it is below
                            // 2, so a count of 2 carries over to the new code, which becomes
                            // codeFound.
                            if (pingerReadCorrectCodes < 2) pingerReadCorrectCodes = 0;
                        }
                        else
                        {
                            // In tagging, TaggedRefresh zeroes the count and clears Code.Text, so
                            // the assignment just below stores an empty codeFound, and the next
                            // frame starts a fresh confirmation.
                            TaggedRefresh(out iTemp, out codeFound, out pingerReadCorrectCodes);
                        }
                        codeFound = Code.Text;
                    }
                    else
                    {
                        Code.Text = "????";
                        if (_Activate) Refresh();
                    }
                }
            }
            // Setting iCnt to 150 ends the caller's read loop once three matching reads are in.
            if (pingerReadCorrectCodes >= 3)
            {
                iCnt = 150;
                label11.Visible = false;
                if (_Activate) Refresh();
            }
            else if (!_Activate)
            {
                label11.Visible = true;
                label2.Visible = false;
            }
            if (!_Activate)
            {
                Refresh();
            }
            // Reads past the next "CRC=" marker and two more lines, then parses a second period
            // the same way. Here Period.Text is assigned without the ?? and : filter applied
            // above.
            strHold = pingerCom.ReadTo("CRC=");
            strHold = pingerCom.ReadLine();
            strHold = pingerCom.ReadLine();
            if (strHold.Contains("PI="))
            {
                string[] subs = strHold.Split('=');
                for (iTemp = 0; iTemp < subs.Length; iTemp++)
                {
                    if (subs[iTemp].Contains("s ")) strHold = subs[iTemp].Substring(0, 5);
                }
            }
            else if (strHold.Contains("PRI="))
            {
                string[] subs = strHold.Split('=');
                for (iTemp = 0; iTemp < subs.Length; iTemp++)
                {
                    if (subs[iTemp].Contains(" sec")) strHold = subs[iTemp].Substring(0, 5);
                }
            }
            Period.Text = strHold;
            Refresh();
        }

        /// <summary>
        /// Writes a CSV to the data folder; iMode and iExportOption are the int values of eMode and
        /// eExportOption. Session modes list one user's rows from the session start on, with
        /// activation or tagging columns picked through the str*Column names; Full lists every
        /// row. Manual starts at today's midnight, Automatic at TagSessionStartTime with the next
        /// free _NN suffix, DatabaseCopy writes DB_Copy_ with no suffix.
        /// </summary>
        private void Export(int iMode, int iExportOption)
        {
            string strSql;
            string strHold1 = "";
            string strHold2;
            System.DateTime dHold;
            string strFilePath, strFileName;
            string strFilePrefix = "";
            string strDateHeader = "";
            string strPersonColumn = "";
            string strDateColumn = "";
            string strCommentColumn = "";
            string strSeqNumberColumn = "";
            string strSiteNameColumn = "";
            string strUserIDColumn = "";
            string strComment = "";
            string strPath = "";
            string strUserID = "";
            string strSessionStartTime = "";
            string strSessionType = "";

            strFilePath = "C:\\GarvaRio, Inc.\\Sonic\\Data\\";

            try
            {
                // Builds MMDDYY from today: a single-digit month or day gets a leading zero, and
                // only the last two digits of the year are kept. All file names in this method end
                // with it.
                strFileName = "";
                if (System.DateTime.Now.Month < 10) strFileName = strFileName + "0";
                strFileName = strFileName + System.DateTime.Now.Month.ToString();
                if (System.DateTime.Now.Day < 10) strFileName = strFileName + "0";
                strFileName = strFileName + System.DateTime.Now.Day.ToString();
                strFileName = strFileName + System.DateTime.Now.Year.ToString().Substring(2, 2);

                // Full has no case here, so its prefix and column names stay empty; the Full
                // branches below use fixed column names instead.
                switch(iMode)
                {
                    case (int)eMode.Activation:
                        strFilePrefix = "ACT_";
                        strDateHeader = "ActivationDate";
                        strPersonColumn = "Activator";
                        strDateColumn = "Activated";
                        strCommentColumn = "Comment";
                        strSeqNumberColumn = "SeqNumber";
                        strSiteNameColumn = "SiteName";
                        strUserIDColumn = "UserID";
                        strSessionType = "Activation";
                        break;

                    case (int)eMode.Tagging:
                        strFilePrefix = "TAG_";
                        strDateHeader = "TaggedDate";
                        strPersonColumn = "Tagger";
                        strDateColumn = "Tagged";
                        strCommentColumn = "TComment";
                        strSeqNumberColumn = "TSeqNumber";
                        strSiteNameColumn = "TSiteName";
                        strUserIDColumn = "TUserID";
                        strSessionType = "Tagging";
                        break;
                }

                switch (iExportOption)
                {
                    case (int)eExportOption.Manual:
                        if (UserID.Text == "") 
                        { 
                            MessageBox.Show("Enter a UserID before exporting.", "Export Error");
                            return;
                        }
                        // A two-character UserID shows the warning and still exports. A
                        // one-character UserID stops here, and an empty one stopped above.
                        if (UserID.Text.Length < 3)
                        {
                            MessageBox.Show("UserID must be 3 characters long.", "Export Error");
                            if(UserID.Text.Length < 2) return;
                        }
                        strUserID=UserID.Text;
                        // Rebuilds today's date as MM/DD/YY from the file-name digits, so a Manual
                        // export covers rows from today on.
                        strSessionStartTime = strFileName.Substring(0, 2) + "/" +
                            strFileName.Substring(2, 2) + "/" + strFileName.Substring(4, 2);
                        // Always uses the suffix _00, and the StreamWriter below overwrites any
                        // earlier Manual export from the same day.
                        strPath = strFilePath + strFilePrefix + UserID.Text.ToUpper() + strFileName + "_00.csv";
                        break;

                    case (int)eExportOption.Automatic:
                        // Tries _01, _02 and so on until a name is free. Convert.ToInt16 drops the
                        // leading zero, which the next line adds back ("01" becomes 1, then "2",
                        // then "02").
                        strHold2 = "01";
                        // Activation exports run after the UserID box has changed or been cleared,
                        // so they use the value saved in oldUserID.
                        if (iMode == (int)eMode.Activation)
                            strUserID=oldUserID;
                        else
                            strUserID=UserID.Text;
                        strSessionStartTime = TagSessionStartTime.Text;
                        while (File.Exists(strFilePath + strFilePrefix + strUserID + strFileName + "_" + strHold2 + ".csv"))
                        {
                            strHold2 = System.Convert.ToString(Convert.ToInt16(strHold2) + 1);
                            if (strHold2.Length < 2) strHold2 = "0" + strHold2;
                        }
                        strPath = strFilePath + strFilePrefix + strUserID.ToUpper() + strFileName + "_" + strHold2 + ".csv";
                        break;

                    // strUserID stays empty here. The Full query has no WHERE clause, so the two
                    // parameters added below are never referenced.
                    case (int)eExportOption.DatabaseCopy:
                        strFilePrefix = "DB_Copy_";
                        strPath = strFilePath + strFilePrefix + UserID.Text.ToUpper() + strFileName + ".csv";
                        break;
                }
                strUserID = strUserID.ToUpper();
                // Opened with append false and ASCII encoding, so an existing file is replaced and
                // characters outside ASCII are written as '?'.
                System.IO.StreamWriter sw1 = new System.IO.StreamWriter(strPath, false, System.Text.Encoding.ASCII);

                if (iMode == (int)eMode.Full)
                {
                    // Sixteen column names with a trailing comma; each data row below has sixteen
                    // fields and no trailing comma.
                    strHold1 = "Code,FullID,Period,SeqNumber,UserID,Activated,Activator,Tagged,Tagger,SiteName,TagVendor,Comment,TComment,TSiteName,TUserID,TSeqNumber,";
                    sw1.WriteLine(strHold1); 
                }
                else
                {
                    strHold1 = "SequenceNum, UserID, ";
                    strHold1 = strHold1 + strDateHeader + ", ";
                    strHold1 = strHold1 + "SiteName, Code, TagVendor, Period, ";
                    strHold1 = strHold1 + strPersonColumn + ", ";
                    strHold1 = strHold1 + "Comments";
                    strHold1 = strHold1 + "\r\n";
                    sw1.Write(strHold1);

                    // A second line of eight commas, which is an empty nine-field row under the
                    // nine-column header.
                    strHold1 = ",,,,,,,,";
                    strHold1 = strHold1 + "\r\n";
                    sw1.Write(strHold1);
                }
                try
                {
                    #region sql code
                    if (iMode == (int)eMode.Full) 
                    {
                        strSql = "SELECT * FROM tblSonicTagsField";
                    }
                    else
                    { 
                        // Column names come only from the fixed str*Column values above; the user
                        // and start time go in as parameters.
                        strSql="SELECT " + strSeqNumberColumn + ", " + strUserIDColumn + ", " + strDateColumn + ", " + strSiteNameColumn + ", FullID, TagVendor, Period, " + strPersonColumn + ", " + strCommentColumn;
                        strSql = strSql + " FROM tblSonicTagsField WHERE ((" + strUserIDColumn + " = @UserID) AND (" + strDateColumn + " >= @SessionStartTime))";
                    }
                    
                    System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection("Data Source=.\\SQLEXPRESS;AttachDbFilename='C:\\GarvaRio, Inc.\\Sonic\\Data\\SonicTagData65k.mdf';Integrated Security=True;User Instance=True; Database=SonicTagData65k");
                    myConnection.Open();
                    System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(strSql, myConnection);
                    myCommand.CommandType = CommandType.Text;
                    myCommand.Parameters.AddWithValue("@UserID", strUserID);
                    myCommand.Parameters.AddWithValue("@SessionStartTime", strSessionStartTime);
                    System.Data.SqlClient.SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        strHold1 = "";
                        if (iMode == (int)eMode.Full)
                        {
                            // The first two fields come by position from SELECT *, so they depend
                            // on the table's column order; the header labels them Code and FullID.
                            strHold1 = strHold1 + myReader[0].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader[1].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["Period"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["SeqNumber"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["UserID"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["Activated"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["Activator"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["Tagged"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["Tagger"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["SiteName"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["TagVendor"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["Comment"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["TComment"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["TSiteName"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["TUserID"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["TSeqNumber"].ToString().TrimEnd();
                            
                            sw1.WriteLine(strHold1);
                        }
                        else
                        {
                            strHold1 = strHold1 + myReader[strSeqNumberColumn].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader[strUserIDColumn].ToString().TrimEnd() + ",";
                            // Parses the stored date text and rewrites it as MM/DD/YYYY, then adds
                            // the first 8 characters of the comment as the time with ".000". The
                            // rest of the comment becomes the Comments field. A comment shorter
                            // than 8 characters throws: Error 142 shows and the rows already
                            // written stay in the file.
                            dHold = Convert.ToDateTime(myReader[strDateColumn].ToString().TrimEnd());
                            strComment = myReader[strCommentColumn].ToString().TrimEnd();
                            // strFileName is reused here as scratch text; the path was already
                            // built from it.
                            strFileName = "";
                            if (dHold.Month < 10) strFileName += "0";
                            strFileName = strFileName + dHold.Month.ToString() + "/";
                            if (dHold.Day < 10) strFileName += "0";
                            strFileName = strFileName + dHold.Day.ToString() + "/";
                            strFileName = strFileName + dHold.Year.ToString() + " ";
                            strFileName += strComment.Substring(0, 8);
                            strComment = strComment.Substring(8);
                            strFileName += ".000";
                            strHold1 = strHold1 + strFileName + ",";
                            strHold1 = strHold1 + myReader[strSiteNameColumn].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["FullID"].ToString().TrimEnd().ToUpper() + ",";
                            strHold1 = strHold1 + myReader["TagVendor"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader["Period"].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + myReader[strPersonColumn].ToString().TrimEnd() + ",";
                            strHold1 = strHold1 + strComment;
                            strHold1 = strHold1 + "\r\n";
                            sw1.Write(strHold1);
                        }
                    }
                    myReader.Close();
                    myConnection.Close();
                    #endregion
                    if (iMode == (int)eMode.Full)
                    {
                        MessageBox.Show("Done creating the DB_Copy_****.csv Database file copy.", "Done");
                    }
                    else
                    {
                        MessageBox.Show("Done exporting " + strSessionType + " csv file.", "Done");
                    }
                }
                catch (Exception e)
                {
                    strMsg = "Error 142:" + e.Message;
                    MessageBox.Show(strMsg);
                }
                // Closed whether or not the query succeeded, so a failed export still leaves a
                // file holding at least the header.
                sw1.Close();
                if (iExportOption == (int)eExportOption.Automatic)
                {
                    // Restarts the session clock, so the next Automatic export covers only rows
                    // written after this one.
                    TagSessionStartTime.Text = System.DateTime.Now.ToString();
                    Refresh();
                }
            }
            catch (Exception e)
            {
                // Catches failures before or around the file itself, such as a missing data folder
                // when the StreamWriter is created.
                strMsg = "Error 147:" + e.Message;
                MessageBox.Show(strMsg);
            }
        }

        private void PingerDish_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Zeroes the caller's three counters through out parameters and clears the tag display.
        /// Both Tagged_Click and GetCodeAndPeriod(false) use it to start a confirmation over.
        /// </summary>
        private void TaggedRefresh(out int iTagX, out string strCodeFound, out int iPingerReadCorrectCodes)
        {
            iTagX = 0;
            iPingerReadCorrectCodes = 0;
            strCodeFound = "";
            Code.Text = "";
            TagID.Text = "";
            Period.Text = "";
            DateTagged.Text = "";
            DateActivated.Text = "";
            label11.Visible = false;
            // Shows the number that the next successful tagging will store.
            SeqNumber.Text = strSeqNum;
            label2.Visible = false;
            Refresh();
        }

        /// <summary>
        /// Runs a whole tagging session inside one click. Tagged stays disabled as the loop
        /// condition, and Application.DoEvents lets EndTagging_Click run between reads. Each pass
        /// reads frames until a code is confirmed or the count runs out. A newly confirmed code is
        /// then looked up and its tagging columns updated, possibly after a TagQuestion prompt.
        /// </summary>
        private void Tagged_Click(object sender, EventArgs e)
        {
            Boolean bTaggingOK;
            int iTag = 0;
            string strConn = "";
            string strSql;
            string strPrevCodeFound;
            System.Data.SqlClient.SqlConnection conn2 = null;

            // Closes out an activation session. fActivation is still true while newUserID runs, so
            // it exports activation under oldUserID. With UserID now blank, the field check below
            // then stops this click until a UserID is entered.
            if (fActivation)
            {
                oldUserID = UserID.Text;
                UserID.Text = "";
                newUserID();
            }
            fActivation = false;
            // These button states make up the session state. Disabled Tagged keeps the loop
            // running, and enabled EndTagging lets it continue.
            Tagged.Enabled = false;
            ProgramTag.Enabled = false;
            EndTagging.Enabled = true;
            pingerReadCorrectCodes = 0;
            codeFound = "";
            Tagged.BackColor = System.Drawing.Color.LightGray;
            EndTagging.BackColor = System.Drawing.Color.Coral;
            TaggedRefresh(out iTag, out codeFound, out pingerReadCorrectCodes);
            strPrevCodeFound = "";
            if (UserID.Text == "" || SiteName.Text == "" || Tagger.Text == "")
            {
                MessageBox.Show("Tagger, SiteName and UserID can't be missing. Please fill in.", "Error");
                Tagged.Enabled = true;
                ProgramTag.Enabled = true;
                Tagged.BackColor = System.Drawing.Color.PaleGreen;
                EndTagging.Enabled = false;
                EndTagging.BackColor = System.Drawing.Color.LightGray;
                return;
            }
            // UserID is locked for the session so that every row in the export shares one TUserID.
            // EndTagging_Click unlocks it.
            UserID.ReadOnly = true;
            TagSessionStartTime.Text = System.DateTime.Now.ToString();
            TaggedRefresh(out iTag, out codeFound, out pingerReadCorrectCodes);
            pingerCom.PortName = Pt.GetSavedPort(strPingerPort, "COM6");
            // Short timeouts return control to the loop often, so DoEvents keeps the form
            // responsive.
            pingerCom.ReadTimeout = 500;
            pingerCom.WriteTimeout = 500;
            // Ensures Open below starts from a closed port.
            if (pingerCom.IsOpen)
            {
                pingerCom.Close();
            }
            pingerCom.Open();
            while (!Tagged.Enabled)
            {
                iCnt = 0;
                while (iCnt < 150)
                {
                    Application.DoEvents();
                    // EndTagging_Click disables EndTagging, and this check ends the session on the
                    // next iteration after the click is handled.
                    if (!EndTagging.Enabled)
                    {
                        pingerCom.Close();
                        return;
                    }
                    try
                    {
                        // In tagging mode GetCodeAndPeriod never resets iCnt, so a pass is 150
                        // reads or timeouts, about 75 s when silent at 500 ms each, unless a third
                        // matching read sets iCnt to 150.
                        GetCodeAndPeriod(false);
                        iCnt++;
                    }
                    catch (TimeoutException)
                    {
                        iCnt++;
                        if (iCnt >= 700)
                        {
                            Tagged.Enabled = true;
                            ProgramTag.Enabled = false;
                            EndTagging.Enabled = false;
                            label11.Visible = false;
                            Tagged.BackColor = System.Drawing.Color.PaleGreen;
                            EndTagging.BackColor = System.Drawing.Color.LightGray;
                            Refresh();
                        }
                    }
                }
                // Writes only once three reads have been counted, and only for a code different
                // from the last one handled. This stops one tag that keeps transmitting from being
                // written on every pass. The count and codeFound carry over between passes until a
                // reset.
                if (codeFound != strPrevCodeFound && pingerReadCorrectCodes >= 3)
                {
                    try
                    {
                        // On any failure, including a code with no row, Error 162 shows, the
                        // counters reset and the loop keeps reading.
                        strSql = "SELECT FullID, Activated, Activator, Comment, Tagged FROM tblSonicTagsField WHERE Code = @Code";
                        strConn = "Data Source=.\\SQLEXPRESS;AttachDbFilename='C:\\GarvaRio, Inc.\\Sonic\\Data";
                        strConn = strConn + "\\SonicTagData65k.mdf';Integrated Security=True;User Instance=True; ";
                        strConn = strConn + "Database=SonicTagData65k";
                        conn2 = new System.Data.SqlClient.SqlConnection(strConn);
                        conn2.Open();
                        System.Data.SqlClient.SqlCommand command2 = new System.Data.SqlClient.SqlCommand(strSql, conn2);
                        command2.CommandType = CommandType.Text;
                        command2.Parameters.AddWithValue("@Code", Code.Text);
                        System.Data.SqlClient.SqlDataReader dr = command2.ExecuteReader();
                        dr.Read();
                        TagID.Text = Convert.ToString(dr["FullID"]).ToUpper();
                        DateTagged.Text = "";
                        DateActivated.Text = Convert.ToString(dr["Activated"]);
                        DateTagged.Text = Convert.ToString(dr["Tagged"]);
                        Clipboard.Clear();
                        Clipboard.SetText(TagID.Text);
                        Refresh();
                        dr.Close();
                        conn2.Close();
                    }
                    catch (Exception ex)
                    {
                        if (conn2 != null) conn2.Close();
                        strMsg = "Error 162:" + ex.Message;
                        MessageBox.Show(strMsg);
                        TaggedRefresh(out iTag, out codeFound, out pingerReadCorrectCodes);
                        continue;
                    }
                    // A Tagged value on the row means the tag was tagged before. The modal
                    // TagQuestion dialog decides, and only Yes writes again.
                    if (DateTagged.Text != "")
                    {
                        TagQuestion TQ = new TagQuestion();
                        TQ.ShowDialog();
                        if (TQ.DialogResult == DialogResult.Yes)
                        {
                            try
                            {
                                strSql = "UPDATE tblSonicTagsField SET Tagged = @Tagged";
                                strSql = strSql + ", Period = @Period";
                                strSql = strSql + ", Tagger = @Tagger, TComment = @TComment";
                                strSql = strSql + ", TSiteName = @TSiteName, TUserID = @TUserID";
                                strSql = strSql + ", TSeqNumber = @TSeqNumber";
                                // Unlike the first-tagging branch, no space separates the time
                                // from the comment text.
                                string strTComment = System.DateTime.Now.ToString("HH:mm:ss") + Comment.Text;
                                string strTagged = System.DateTime.Now.ToString();
                                bTaggingOK = true;
                                // For a tag never activated, the manual-activation checkbox
                                // decides. When unchecked, the update is skipped and the clipboard
                                // cleared. When checked, the activation time is stamped now,
                                // Activator becomes "Offline", and the update is extended to set
                                // the activation columns with a fixed comment.
                                if (DateActivated.Text == "")
                                {
                                    if (!chkBxMnlActivation.Checked)
                                    {
                                        this.Focus();
                                        MessageBox.Show("Tag HAS NOT been activated. Can't use this tag now.", "Activation Error");
                                        Clipboard.Clear();
                                        bTaggingOK = false;     //  exclude from tagging update.
                                    }
                                    else
                                    {
                                        DateActivated.Text = System.DateTime.Now.ToString();
                                        Activator.Text = "Offline";
                                        strSql = strSql + ", SiteName = @SiteName, TagVendor = @TagVendor";
                                        strSql = strSql + ", Activated = @Activated";
                                        strSql = strSql + ", Activator = @Activator, Comment = 'This was manually activated, activation time is approximate.'";
                                    }
                                    Refresh();
                                }
                                if (bTaggingOK)
                                {
                                    // Appended last so that any SET clauses added above come
                                    // before the WHERE.
                                    strSql = strSql + " WHERE Code = @Code";
                                    conn2 = new System.Data.SqlClient.SqlConnection(strConn);
                                    conn2.Open();
                                    System.Data.SqlClient.SqlCommand command1 = new System.Data.SqlClient.SqlCommand(strSql, conn2);
                                    command1.CommandType = CommandType.Text;
                                    // All parameters are added every time; those the statement
                                    // does not reference go unused.
                                    command1.Parameters.AddWithValue("@Tagged", strTagged);
                                    command1.Parameters.AddWithValue("@Period", Period.Text);
                                    command1.Parameters.AddWithValue("@Tagger", Tagger.Text);
                                    command1.Parameters.AddWithValue("@TComment", strTComment);
                                    command1.Parameters.AddWithValue("@TSiteName", SiteName.Text);
                                    command1.Parameters.AddWithValue("@TUserID", UserID.Text.ToUpper());
                                    command1.Parameters.AddWithValue("@TSeqNumber", strSeqNum);
                                    command1.Parameters.AddWithValue("@SiteName", SiteName.Text);
                                    command1.Parameters.AddWithValue("@TagVendor", TagVendor.Text);
                                    command1.Parameters.AddWithValue("@Activated", DateActivated.Text);
                                    command1.Parameters.AddWithValue("@Activator", Activator.Text);
                                    command1.Parameters.AddWithValue("@Code", Code.Text);
                                    command1.ExecuteNonQuery();
                                    conn2.Close();
                                    // Advanced only after the update succeeds, so declined or
                                    // refused tags do not use up a number.
                                    strSeqNum = System.Convert.ToString(Convert.ToInt16(strSeqNum) + 1);
                                    DateTagged.Text = System.DateTime.Now.ToString();
                                    label2.Visible = true;
                                    label11.Visible = false;
                                }
                                Refresh();
                            }
                            catch (Exception ex)
                            {
                                strMsg = "Error 172:" + ex.Message;
                                MessageBox.Show(strMsg);
                                // Resets the counters, so the same tag must be confirmed with
                                // three new reads before another attempt.
                                TaggedRefresh(out iTag, out codeFound, out pingerReadCorrectCodes);
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            strSql = "UPDATE tblSonicTagsField SET Tagged = @Tagged";
                            strSql = strSql + ", Period = @Period";
                            strSql = strSql + ", Tagger = @Tagger, TComment = @TComment";
                            strSql = strSql + ", TSiteName = @TSiteName, TUserID = @TUserID";
                            strSql = strSql + ", TSeqNumber = @TSeqNumber";
                            string strTComment = System.DateTime.Now.ToString("HH:mm:ss") + " " + Comment.Text;
                            string strTagged = System.DateTime.Now.ToString();
                            bTaggingOK = true;
                            if (DateActivated.Text == "")
                            {
                                if (chkBxMnlActivation.Checked)
                                {
                                    DateActivated.Text = System.DateTime.Now.ToString();
                                    Activator.Text = "Offline";
                                    strSql = strSql + ", SiteName = @SiteName, TagVendor = @TagVendor";
                                    strSql = strSql + ", Activated = @Activated";
                                    strSql = strSql + ", Activator = @Activator, Comment = 'This was manually activated, activation time is approximate.'";
                                }
                                else
                                {
                                    this.Focus();
                                    MessageBox.Show("Tag HAS NOT been activated. Can't use this tag now.", "Activation Error");
                                    Clipboard.Clear();
                                    bTaggingOK = false;     //  exclude from tagging update.
                                }
                                Refresh();
                            }
                            if (bTaggingOK)
                            {
                                strSql = strSql + " WHERE Code = @Code";
                                conn2 = new System.Data.SqlClient.SqlConnection(strConn);
                                conn2.Open();
                                System.Data.SqlClient.SqlCommand command1 = new System.Data.SqlClient.SqlCommand(strSql, conn2);
                                command1.CommandType = CommandType.Text;
                                command1.Parameters.AddWithValue("@Tagged", strTagged);
                                command1.Parameters.AddWithValue("@Period", Period.Text);
                                command1.Parameters.AddWithValue("@Tagger", Tagger.Text);
                                command1.Parameters.AddWithValue("@TComment", strTComment);
                                command1.Parameters.AddWithValue("@TSiteName", SiteName.Text);
                                command1.Parameters.AddWithValue("@TUserID", UserID.Text.ToUpper());
                                command1.Parameters.AddWithValue("@TSeqNumber", strSeqNum);
                                command1.Parameters.AddWithValue("@SiteName", SiteName.Text);
                                command1.Parameters.AddWithValue("@TagVendor", TagVendor.Text);
                                command1.Parameters.AddWithValue("@Activated", DateActivated.Text);
                                command1.Parameters.AddWithValue("@Activator", Activator.Text);
                                command1.Parameters.AddWithValue("@Code", Code.Text);
                                command1.ExecuteNonQuery();
                                conn2.Close();
                                DateTagged.Text = System.DateTime.Now.ToString();
                                strSeqNum = System.Convert.ToString(Convert.ToInt16(strSeqNum) + 1);
                                label2.Visible = true;
                                label11.Visible = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            strMsg = "Error 182:" + ex.Message;
                            MessageBox.Show(strMsg);
                            TaggedRefresh(out iTag, out codeFound, out pingerReadCorrectCodes);
                        }
                    }
                    // Recorded even when the user answered No or the tag was refused, so the same
                    // code is not handled again until a different code has been confirmed.
                    strPrevCodeFound = codeFound;
                }
            }
            pingerCom.Close();
        }

        /// <summary>
        /// Creates the data folder and copies SonicTagData65k.mdf from the current working
        /// directory only when the folder does not exist yet; an existing folder is never refilled.
        /// </summary>
        private void MakeNeededDirs()
        {
            string strFullPath = @"C:\GarvaRio, Inc.\Sonic";
            string strFileName, strFilePath, strSourceFilePath;
            string strDataDirName = @"\Data";
            // The database file is copied from the current working directory, not necessarily from
            // the executable's folder.
            strSourceFilePath = Directory.GetCurrentDirectory();
            strFilePath = strFullPath + strDataDirName;
            try
            {
                if (!Directory.Exists(strFilePath))
                {
                    Directory.CreateDirectory(strFilePath);
                    strSourceFilePath = strSourceFilePath + @"\SonicTagData65k.mdf";
                    strFileName = strFilePath + @"\SonicTagData65k.mdf";
                    File.Copy(strSourceFilePath, strFileName);
                }
            }
            catch (Exception e)
            {
                // If the copy fails after the folder was created, the folder remains, so later
                // starts skip the copy.
                MessageBox.Show("Error 192: Trouble Creating : " + e.Message);
            }
        }

        /// <summary>
        /// Disabling EndTagging ends Tagged_Click's loop on its next check. ProgramTag stays
        /// disabled. The sequence number restarts, and the tagging rows since TagSessionStartTime
        /// for the current UserID are exported automatically.
        /// </summary>
        private void EndTagging_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Tagging Session has Ended. Tagging File will be Exported.", "Ended");
            Tagged.Enabled = true;
            ProgramTag.Enabled = false;
            Tagged.BackColor = System.Drawing.Color.PaleGreen;
            EndTagging.Enabled = false;
            EndTagging.BackColor = System.Drawing.Color.LightGray;
            UserID.ReadOnly = false;
            strSeqNum = "1";
            Export((int)eMode.Tagging, (int)eExportOption.Automatic);
        }

        /// <summary>
        /// Reads master_list.csv after skipping its header line. Fields 2 to 5 of each line give
        /// SiteName, FullID, the activation date and Activator. Only rows whose Activated is NULL
        /// and whose FullID matches are updated, so already activated tags keep their values. A
        /// database error stops the import with Error 143; a short line or a bad date goes to Error
        /// 145.
        /// </summary>
        private void MasterList_Click(object sender, EventArgs e)
        {
            StreamReader sr = null;
            try
            {
                System.Data.SqlClient.SqlConnection conn1;
                string strSiteName, strFullID, strActivated, strActivator, strSql;
                sr = new StreamReader(@"C:\GarvaRio, Inc.\Sonic\Data\master_list.csv");
                sr.ReadLine();
                while (sr.Peek() >= 0)
                {
                    string[] s = sr.ReadLine().Split(',');
                    strSiteName = s[2];
                    strFullID = s[3];
                    // Keeps only the date part, so the stored text carries a midnight time.
                    strActivated = System.Convert.ToString(System.Convert.ToDateTime(s[4]).Date);
                    strActivator = s[5];
                    try
                    {
                        strSql = "UPDATE tblSonicTagsField SET Activated = @Activated, SiteName = @SiteName";
                        strSql = strSql + ", Activator = @Activator WHERE ((Activated IS NULL) AND (FullID = @FullID))";
                        conn1 = new System.Data.SqlClient.SqlConnection("Data Source=.\\SQLEXPRESS;AttachDbFilename='C:\\GarvaRio, Inc.\\Sonic\\Data\\SonicTagData65k.mdf';Integrated Security=True;User Instance=True; Database=SonicTagData65k");
                        conn1.Open();
                        System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand(strSql, conn1);
                        myCommand.CommandType = CommandType.Text;
                        myCommand.Parameters.AddWithValue("@Activated", strActivated);
                        myCommand.Parameters.AddWithValue("@SiteName", strSiteName);
                        myCommand.Parameters.AddWithValue("@Activator", strActivator);
                        myCommand.Parameters.AddWithValue("@FullID", strFullID);
                        // ExecuteReader runs the UPDATE; the returned reader is not read, and
                        // closing the connection ends it.
                        myCommand.ExecuteReader();
                        conn1.Close();
                    }
                    catch (Exception ex)
                    {
                        strMsg = "Error 143:" + ex.Message;
                        MessageBox.Show(strMsg);
                        sr.Close();
                        return;
                    }
                }
                sr.Close();
                MessageBox.Show("Done updating the Master List.", "Done");
            }
            catch (Exception ex)
            {
                if (sr != null) sr.Close();
                strMsg = "Error 145:" + ex.Message;
                MessageBox.Show(strMsg);
            }
        }
        /// <summary>
        /// Manual activation export for the current UserID, covering today.
        /// </summary>
        private void activationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Export((int)eMode.Activation, (int)eExportOption.Manual);
        }

        /// <summary>
        /// Full table dump to the DB_Copy_ file.
        /// </summary>
        private void fullExportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Export((int)eMode.Full, (int)eExportOption.DatabaseCopy);
        }

        /// <summary>
        /// Manual tagging export for the current UserID, covering today.
        /// </summary>
        private void taggingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Export((int)eMode.Tagging, (int)eExportOption.Manual);
        }

        /// <summary>
        /// Saves the chosen port through PortTools and applies it to pingerCom. A port that is
        /// already open keeps its setting until it is next closed and reopened.
        /// </summary>
        private void serialPortToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Pt.SavePort(strPingerPort);
            pingerCom.PortName = Pt.GetSavedPort(strPingerPort, "COM6");
        }

        /// <summary>
        /// Resets the sequence number and its display every time it runs. It exports the finished
        /// activation session only when fActivation is set, oldUserID is non-empty and UserID
        /// differs from it. For example, entering UserID as "ABC", changing it to "XYZ" and leaving
        /// the box writes an automatic ACT_ file for ABC.
        /// </summary>
        private void newUserID()
        {
            strSeqNum = SeqNumber.Text = "1";
            if ((oldUserID != "") && (oldUserID != UserID.Text) && fActivation)
            {
                Export((int)eMode.Activation, (int)eExportOption.Automatic);
            }
        }

        private void UserID_MouseLeave(object sender, EventArgs e)
        {
        }

        private void UserID_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Leaving the UserID box is what ends an activation user's session when the name was
        /// changed.
        /// </summary>
        private void UserID_Leave(object sender, EventArgs e)
        {
            newUserID();
        }

        private void UserID_MouseClick(object sender, MouseEventArgs e)
        {

        }

        private void UserID_Enter(object sender, EventArgs e)
        {
            // Captures the value on entry, so newUserID can tell on leave whether it changed; the
            // tag display is cleared as well.
            oldUserID = UserID.Text;
            label2.Visible = false;
            label11.Visible = false;
            Code.Text = "";
            TagID.Text = "";
            Period.Text = "";
            DateActivated.Text = "";
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // An open activation session is exported under the current UserID before exit. A
            // running tagging session blocks exit until it is ended, so its export is not skipped.
            if (fActivation)
            {
                oldUserID = UserID.Text;
                UserID.Text = "";
                newUserID();
            }
            else if (EndTagging.Enabled == true)
            {
                System.Windows.Forms.MessageBox.Show("You need to end your Tagging session before you can Exit this application.");
                return;
            }
            try
            {
                // Reopens the same Settings key the constructor read, creating it if missing, and
                // writes every field back as text.
                RegistryPermission r = new RegistryPermission(
                RegistryPermissionAccess.AllAccess,
                @"HKEY_CURRENT_USER\Software\0");

                RegistryKey key = Registry.CurrentUser;
                RegistryKey subkey;
                subkey = key.OpenSubKey("Software", true);
                subkey = subkey.CreateSubKey("GarvaRio, Inc");
                subkey = subkey.CreateSubKey(this.m_sAppText);
                RegistryKey settingsSubKey = subkey.CreateSubKey("Settings");

                // UserID was just cleared when an activation session closed, so the saved ID comes
                // from oldUserID instead.
                if (this.UserID.Text == "")
                {
                    settingsSubKey.SetValue("UserId", this.oldUserID);
                }
                else
                {
                    settingsSubKey.SetValue("UserId", this.UserID.Text);
                }
                settingsSubKey.SetValue("SiteName", this.SiteName.Text);
                settingsSubKey.SetValue("TagVendor", this.TagVendor.Text);
                settingsSubKey.SetValue("Activator", this.Activator.Text);
                settingsSubKey.SetValue("Tagger", this.Tagger.Text);
                if (this.chkBxMnlActivation.Checked)
                    settingsSubKey.SetValue("MnlActivation", "True");
                else
                    settingsSubKey.SetValue("MnlActivation", "False");

                settingsSubKey.Close();
            }
            catch (Exception ex)
            {
                this.strMsg = "Error 103:" + ex.Message;
                MessageBox.Show(this.strMsg);
            }
            // Settings are saved before exit, and a registry failure still lets the application
            // exit.
            System.Windows.Forms.Application.Exit();
        }
    }
}
