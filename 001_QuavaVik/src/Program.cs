/*
 * Runs the Windows Forms message loop with a new MainDlg.
 */
using System;
using System.Windows.Forms;

namespace QuavaVik
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new MainDlg());
        }
    }
}
