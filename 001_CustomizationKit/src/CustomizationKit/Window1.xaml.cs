using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CustomizationKit
{
    public class App : System.Windows.Application
    {
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {

            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
            // Column of a setting's content in the pages' grids, for pages that set no other.
            this.Resources.Add("GridCol_Content", 0);
        }

        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            SplashScreen splash = new SplashScreen("images/splash-company.png");
            splash.Show(true);

            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
