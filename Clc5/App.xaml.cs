/*
 * Application class with a static slot for the main window and an empty exit handler.
 */
using System.Windows;

namespace Clc5
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public static MainWindow myWindow = null;
        private void Application_Exit(object sender, ExitEventArgs e)
        {
        }
    }
}
