using System.Windows.Input;
using System.Windows.Media;
using PremiumPlugInTemplate.Resources;

namespace PremiumPlugInTemplate.Model
{
    /// <summary>
    /// Holds the information of one Product Family item.
    /// </summary>
    public class ProductFamilySearchItem
    {
        /// <summary>
        /// The item name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The item background.
        /// </summary>
        public SolidColorBrush Background { get; set; }

        /// <summary>
        /// The item foreground.
        /// </summary>
        public SolidColorBrush Foreground { get; set; }

        /// <summary>
        /// The command which is executed when the button is clicked.
        /// </summary>
        public ICommand ClickCommand { get; set; }

        /// <summary>
        /// The sorting criteria of the props in the UI
        /// </summary>
        public int SortNo { get; set; }

        /// <summary>
        /// Creates a new instance of class <see cref="ProductFamilySearchItem"/>
        /// </summary>
        /// <param name="name">The item name.</param>
        /// <param name="clickCommand">The command which is executed when the button is clicked.</param>
        public ProductFamilySearchItem(string name, ICommand clickCommand)
        {
            Name = name;
            ClickCommand = clickCommand;
            // A null command marks the item as not clickable and gives it the configured button
            // and border colors; otherwise the item is transparent with black text. An invalid
            // color string in Configuration makes ConvertFromString throw. SortNo is left at 0.
            Background = clickCommand == null ? new SolidColorBrush((Color)ColorConverter.ConvertFromString(Configuration.ColorButtonBackground)) : new SolidColorBrush(Colors.Transparent);
            Foreground = clickCommand == null ? new SolidColorBrush((Color)ColorConverter.ConvertFromString(Configuration.ColorBorders)) : new SolidColorBrush(Colors.Black);
        }
    }
}
