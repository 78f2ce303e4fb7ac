/*
 * Starts the application by enabling visual styles and running the main window, whose message loop
 * lasts until it closes.
 */
using System;
using System.Windows.Forms;

namespace EN_ITBC2
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
