using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Dial.PlugInComponents.Model;
using PremiumPlugInTemplate.ViewModel;

namespace PremiumPlugInTemplate.Model
{
    /// <summary>
    /// Holds the information of a navigation frame.
    /// </summary>
    internal class NavigationFrameModel : ViewModelBase
    {
        private NavigationFrameModel _parent;
        private SolidColorBrush _color;
        private SolidColorBrush _textColor;

        public ViewModelBase ViewModel { get; set; }

        /// <summary>
        /// The name of the frame header.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The header background color.
        /// </summary>
        public SolidColorBrush Color
        {
            // Only Color, TextColor and Parent raise change notifications. Setting any other
            // property after binding does not update the view.
            get => _color;
            set
            {
                _color = value;
                RaisePropertyChanged("Color");
            }
        }
        
        /// <summary>
        /// The header text color.
        /// </summary>
        public SolidColorBrush TextColor
        {
            get => _textColor;
            set
            {
                _textColor = value;
                RaisePropertyChanged("TextColor");
            }
        }

        /// <summary>
        /// The cursor.
        /// </summary>
        public Cursor Cursor { get; set; }

        /// <summary>
        /// The command that is executed when the frame header is clicked.
        /// </summary>
        public ICommand ClickCommand { get; set; }

        /// <summary>
        /// Defines the frame height.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// The GroupElements where the names of the elements are displayed.
        /// </summary>
        /// <remarks>
        /// Used for the filter navigation frames
        /// </remarks>
        public List<GroupElement> GroupElements { get; set; }

        /// <summary>
        /// The submenu elements.
        /// </summary>
        /// <remarks>
        /// Used for the filter navigation frames
        /// </remarks>
        public List<NavigationFrameModel> SubElements { get; set; }

        /// <summary>
        /// The submenu visibility.
        /// </summary>
        public Visibility SubMenuVisibility { get; set; }

        public NavigationFrameModel Parent
        {
            get => _parent;
            set
            {
                _parent = value; 
                RaisePropertyChanged("Parent");
            }
        }

        /// <summary>
        /// Creates a new instance of class <see cref="NavigationFrameModel" />
        /// </summary>
        /// <param name="viewModel">The view model which is displayed when the navigation frame is clicked.</param>
        /// <param name="name">The name of the frame header.</param>
        /// <param name="clickCommand">The command which is executed when the frame header is clicked.</param>
        public NavigationFrameModel(ViewModelBase viewModel, string name, ICommand clickCommand)
        {
            ViewModel = viewModel;
            Name = name;
            ClickCommand = clickCommand;
            // The hand cursor marks the header as clickable.
            Cursor = Cursors.Hand;
            // SubElements starts empty rather than null, so callers can add to it directly.
            SubElements = new List<NavigationFrameModel>();
            SubMenuVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Same as the first constructor, but also sets TextColor. Color stays null.
        /// </summary>
        public NavigationFrameModel(ViewModelBase viewModel, string name, ICommand clickCommand, SolidColorBrush textColor)
        {
            ViewModel = viewModel;
            Name = name;
            ClickCommand = clickCommand;
            TextColor = textColor;
            Cursor = Cursors.Hand;
            SubElements = new List<NavigationFrameModel>();
            SubMenuVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Sets only ViewModel and Parent. SubElements, Cursor, Name and ClickCommand stay null,
        /// and SubMenuVisibility keeps its default of Visible, unlike the other constructors, which
        /// use Collapsed.
        /// </summary>
        public NavigationFrameModel(ViewModelBase viewModel, NavigationFrameModel parent)
        {
            ViewModel = viewModel;
            Parent = parent;
        }
    }
}
