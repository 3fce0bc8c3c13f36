using System.Windows;
using Ninject;
using PremiumPlugInTemplate.Modules;
using PremiumPlugInTemplate.View;
using PremiumPlugInTemplate.ViewModel;

namespace PremiumPlugInTemplate
{
    /// <summary>
    /// The program's start: the main window over MainContentViewModel, which the kernel builds.
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            var mainContent = Kernel.GetInstance().Get<MainContentViewModel>();
            var window = new MainWindow { DataContext = mainContent };
            window.Closing += mainContent.OnWindowClosing;
            window.Show();
        }
    }
}
