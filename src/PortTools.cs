using System.IO.Ports;
using System.Windows.Forms;

using Microsoft.Win32;

namespace SonicTagIntegrator
{
    /// <summary>
    /// Keeps the receiver's serial port name in the registry under the company key.
    /// </summary>
    public class PortTools
    {
        private const string strCompanyKey = @"Software\GarvaRio, Inc";

        /// <summary>
        /// The port saved under strName, or strDefault when none is saved.
        /// </summary>
        public string GetSavedPort(string strName, string strDefault)
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(strCompanyKey);
            string strPort = (string)key.GetValue(strName, strDefault);
            key.Close();
            return strPort;
        }

        /// <summary>
        /// Lets the user pick or type the port and saves it under strName; Cancel keeps the saved
        /// one.
        /// </summary>
        public void SavePort(string strName)
        {
            Form dlg = new Form();
            ComboBox cboPort = new ComboBox();
            Button btnOK = new Button();
            Button btnCancel = new Button();

            cboPort.Location = new System.Drawing.Point(12, 12);
            cboPort.Size = new System.Drawing.Size(200, 24);
            cboPort.Items.AddRange(SerialPort.GetPortNames());
            cboPort.Text = GetSavedPort(strName, "COM6");
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(12, 48);
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(120, 48);
            dlg.Text = "Serial Port";
            dlg.ClientSize = new System.Drawing.Size(224, 84);
            dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
            dlg.AcceptButton = btnOK;
            dlg.CancelButton = btnCancel;
            dlg.Controls.AddRange(new Control[] { cboPort, btnOK, btnCancel });

            if (dlg.ShowDialog() == DialogResult.OK && cboPort.Text.Trim() != "")
            {
                RegistryKey key = Registry.CurrentUser.CreateSubKey(strCompanyKey);
                key.SetValue(strName, cboPort.Text.Trim());
                key.Close();
            }
            dlg.Dispose();
        }
    }
}
