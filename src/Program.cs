/*
 * Runs the SonicTagIntegrator main form on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace SonicTagIntegrator
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new SonicTagIntegrator());
        }
    }
}
