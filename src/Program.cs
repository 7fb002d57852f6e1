/*
 * Starts the Windows Forms app with Form1 on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace testExtendCore
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
