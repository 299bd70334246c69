using System.Windows.Forms;

namespace SonicTagIntegrator
{
    /// <summary>
    /// Yes and No close the dialog with DialogResult.Yes or DialogResult.No.
    /// </summary>
    public partial class Question : Form
    {
        public Question()
        {
            InitializeComponent();
        }
    }
}
