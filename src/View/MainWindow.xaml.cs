using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PremiumPlugInTemplate.View
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the command in the search box's Tag with the box's text.
        /// </summary>
        private void OnSearchBoxLostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            ((ICommand)textBox.Tag).Execute(textBox.Text);
        }
    }
}
