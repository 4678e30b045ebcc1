/*
 * Sets the current user from the first command-line argument, or from the UserID app setting when
 * no argument is given, then runs the package form.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

using Torvoza.Core;

namespace Torvoza.Eip
{
    static class Program
    {
        /// <summary>
        /// 程序入口：登录由命令行的用户编号代替（缺省取 App.config 的 UserID）
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            GlobalObject.UserID = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["UserID"];
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new SetPackageForm());
        }
    }
}
