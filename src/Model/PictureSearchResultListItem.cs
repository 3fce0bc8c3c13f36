using PremiumPlugInTemplate.Resources;
using System.Windows.Input;
using System.Windows.Media;

namespace PremiumPlugInTemplate.Model
{
    /// <summary>
    /// Holds the information of a article picture which is displayed in the article list.
    /// </summary>
    public class PictureSearchResultListItem
    {
        /// <summary>
        /// The article name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The picture.
        /// </summary>
        public ImageSource Image { get; set; }

        /// <summary>
        /// The command that is executed when the article is clicked.
        /// </summary>
        public ICommand ClickCommand { get; set; }

        /// <summary>
        /// Creates a new instance of class <see cref="PictureSearchResultListItem"/>
        /// </summary>
        /// <param name="name">The name of the article.</param>
        /// <param name="image">The image of the article.</param>
        /// <param name="clickCommand">The command which is executed when the article is clicked.</param>
        public PictureSearchResultListItem(string name, ImageSource image, ICommand clickCommand)
        {
            // A plain holder with no change notification, so replacing Image later does not
            // refresh a bound view.
            Name = name;
            Image = image;
            ClickCommand = clickCommand;
        }
    }
}
