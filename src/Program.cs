/*
 * Turns on visual styles before frmMain is built, then runs its message loop until that window
 * closes.
 */
using System;
using System.Windows.Forms;

namespace LorroZa
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new frmMain());
        }
    }
}
