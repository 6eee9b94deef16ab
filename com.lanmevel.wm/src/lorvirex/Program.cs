using System;
using System.Windows.Forms;
using com.lanmevel.wm.toolkit.ui;

namespace com.lanmevel.wm.lorvirex
{
    /// <summary>
    /// Start: the launch argument (a media link, or home=TV / home=Radio) goes to App.mugletUrl;
    /// the canvas's first focus then runs startApp.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                App.mugletUrl = args[0];
            }
            new App();
            Application.Run(PRIVOLIXApplication.canvas);
        }
    }
}
