/*
 * Starts the program by showing the calibration form as its main window, until it closes.
 */
using System;
using System.Windows.Forms;

namespace DMR
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new CalibrationForm1());
        }
    }
}
