/*
 * Entry point: runs the Main window in a Windows Forms message loop on a single-threaded
 * apartment.
 */
using System;
using System.Windows.Forms;

namespace _2016._08._28.WireMountainApp
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Main());
        }
    }
}
