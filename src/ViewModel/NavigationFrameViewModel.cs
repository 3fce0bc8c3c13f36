/*
 * Drives the navigation menu and the content area of the plug-in. Top-level entries wrap a view
 * model and load it when clicked; submenu entries carry no view model and instead feed their group
 * elements into every picture-search view model. Selection colors, submenu visibility and the back
 * button are all set here. A history list of selected submenu entries lets Back step up the tree.
 * The article page is shown on top of a remembered previous view, which Back and a new submenu
 * click restore.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Dial.PlugInComponents.Model;
using Ninject;
using PremiumPlugInTemplate.Controller;
using PremiumPlugInTemplate.Modules;
using PremiumPlugInTemplate.Model;
using PremiumPlugInTemplate.Repository;
using PremiumPlugInTemplate.Resources;

namespace PremiumPlugInTemplate.ViewModel
{
    /// <summary>
    /// ViewModel of the Navigation Frame of the Plugin.
    /// </summary>
    internal class NavigationFrameViewModel : ViewModelBase
    {
        public NavigationFrameViewModel()
        {
            // Each configured color string must be one WPF's ColorConverter accepts, such as a
            // named color or #RRGGBB text; otherwise the constructor throws.
            _colorDeselected = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Resources.Configuration.ColorMenuItemDeselected));
            _colorSelected = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Resources.Configuration.ColorMenuItemSelected));
            _textColorDeselected = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Resources.Configuration.ColorMenuItemTextDeselected));
            _textColorSelected = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Resources.Configuration.ColorMenuItemTextSelected));
            BackCommand = new RelayCommand(x => Back());
            BackButtonVisibility = Visibility.Hidden;
            ViewModels = new List<NavigationFrameModel>();
        }

        /// <summary>
        /// height of mainmodule and -submodule Navigation Menu Item (i,e rect left in front)
        /// </summary>
        private int _heightMenuItem = 28;
        /// <summary>
        /// A submenu item starts at 18 and may be doubled or tripled for long names in
        /// AddViewModelToSubMenu.
        /// </summary>
        private int _heightSubMenuItem = 18;
        /// <summary>
        /// Holds the view that was showing when an article page opened, so Back or a submenu click
        /// can return to it.
        /// </summary>
        private ViewModelBase _lastViewModel;
        private readonly SolidColorBrush _colorDeselected;
        private readonly SolidColorBrush _colorSelected;
        private readonly SolidColorBrush _textColorDeselected;
        private readonly SolidColorBrush _textColorSelected;
        /// <summary>
        /// Selected submenu entries from top level down to the current one. LoadViewModel replaces
        /// it with a new empty list, and AddToHistory trims and appends to it.
        /// </summary>
        private List<NavigationFrameModel> _history;

        private ViewModelBase _currentViewModel;

        public ICommand BackCommand { get; set; }

        /// <summary>
        /// Top-level entries in the order they were added; LoadFirst and the picture-search lookups
        /// depend on that order.
        /// </summary>
        public List<NavigationFrameModel> ViewModels { get; set; }

        public ViewModelBase CurrentViewModel
        {
            get { return _currentViewModel; }
            set
            {
                _currentViewModel = value;
                RaisePropertyChanged(() => CurrentViewModel);
            }
        }

        /// <summary>
        /// Shows, hides the back Button.
        /// </summary>
        public Visibility BackButtonVisibility
        {
            get { return _backButtonVisibility; }
            set
            {
                _backButtonVisibility = value;
                RaisePropertyChanged(() => BackButtonVisibility);
            }
        }

        private Visibility _backButtonVisibility;


        /// <summary>
        /// Loads the Viewmodel behind the selected Navigation Menu item.
        /// </summary>
        /// <param name="viewModel">Viewmodel behind the selected Menu item (e.g.Viewmodel Application Search).</param>
        private void LoadViewModel(ViewModelBase viewModel)
        {
            // A null view model leaves menu, history and content unchanged.
            if (viewModel == null)
                return;

            BackButtonVisibility = Visibility.Hidden;
            // Choosing a top-level entry starts a fresh history, so Back cannot cross into another
            // top-level entry.
            _history = new List<NavigationFrameModel>();
            var parentNavModel = ViewModels.First(x => x.ViewModel == viewModel);
            // SetColors collapses every submenu first; OpenSubMenu then reopens only the chosen
            // entry's submenu, so this order must stay.
            SetColors(ViewModels, parentNavModel);

            if (parentNavModel.SubElements.Any())
                OpenSubMenu(parentNavModel);

            // ViewModels is a plain List<T> with no change notifications, so the default view is
            // refreshed to make bound controls redraw.
            CollectionViewSource.GetDefaultView(ViewModels).Refresh();
            CurrentViewModel = viewModel;

            if (viewModel is PictureSearchViewModel)
            {
                //Load Root PictureSearch
                var pictureSearchModels = ViewModels.Where(x => x.ViewModel is PictureSearchViewModel).ToList();
                // Every picture-search view model, not only the chosen one, is loaded with the
                // chosen entry's group elements; LoadResult then builds tiles from those elements.
                foreach (var pictureSearchModel in pictureSearchModels.Where(x => x.ViewModel is PictureSearchViewModel))
                {
                    var viewModelCast = pictureSearchModel.ViewModel as PictureSearchViewModel;
                    if (viewModelCast != null && parentNavModel.GroupElements !=null)
                    {
                        viewModelCast.LoadResult(parentNavModel.GroupElements.ToList(), parentNavModel);
                    }
                }
            }
            else if (viewModel is SpecificationSearchViewModel)
            {
                ((SpecificationSearchViewModel)viewModel).Initialize();
            }
        }

        /// <summary>
        /// Loads the Viewmodel behind the selected Navigation submenu item.
        /// </summary>
        /// <param name="selectedItem">Selected submenu item (e.g. indoor/outdoor).</param>
        public void LoadSubMenuViewModel(NavigationFrameModel selectedItem)
        {
            // Any submenu selection can be undone, so the back button is always shown here.
            BackButtonVisibility = Visibility.Visible;
            // Recorded before the view changes so that Back can step to the previous level.
            AddToHistory(selectedItem);

            //if article is opened, switch to search list
            if (CurrentViewModel is ArticlePageViewModel)
            {
                // An open article page is replaced by the list view it was opened from, so the new
                // results become visible.
                CurrentViewModel = _lastViewModel;
            }

            if (selectedItem != null)
            {
                // Recolors only the siblings of the selected item and highlights its parent entry.
                SetColors(selectedItem.Parent.SubElements, selectedItem);
                CollectionViewSource.GetDefaultView(selectedItem.Parent.SubElements).Refresh();

                //Load matching SubPictureSearchModel
                var pictureSearchModels = ViewModels.Where(x => x.ViewModel is PictureSearchViewModel).ToList();
                foreach (var pictureSearchModel in pictureSearchModels.Where(x => x.ViewModel is PictureSearchViewModel))
                {
                    var viewModelCast = pictureSearchModel.ViewModel as PictureSearchViewModel;
                    if (viewModelCast != null && selectedItem.GroupElements != null)
                    {
                        viewModelCast.LoadResult(selectedItem.GroupElements.ToList(), selectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Resets all given items to deselected colors with collapsed submenus, then highlights the
        /// selection. A submenu item gets a white background with blue text while its parent gets
        /// the configured selected colors; a top-level item gets the selected colors itself.
        /// </summary>
        public void SetColors(List<NavigationFrameModel> items,
            NavigationFrameModel selectedMenuItem )
        {
            foreach (var element in items)
            {
                element.Color = _colorDeselected;
                element.TextColor = _textColorDeselected;
                element.SubMenuVisibility = Visibility.Collapsed;
            }
            if (selectedMenuItem.Parent != null)
            {
                selectedMenuItem.Color = new SolidColorBrush(Color.FromRgb(255,255,255));
                selectedMenuItem.TextColor = new SolidColorBrush(Color.FromRgb(70, 116, 165));

                selectedMenuItem.Parent.Color = new SolidColorBrush(Color.FromRgb(0, 255, 255));
                selectedMenuItem.Parent.Color = _colorSelected;
                selectedMenuItem.Parent.TextColor = _textColorSelected;
            }
            else
            {
                selectedMenuItem.Color = _colorSelected;
                selectedMenuItem.TextColor = _textColorSelected;
            }
            
        }

        /// <summary>
        /// Adds new mainmodule (in Navigation Menu component of plugin) to ViewModel.
        /// </summary>
        /// <param name="view">ViewModel behind the menu item.</param>
        /// <param name="name">Name shown label in Navigation Menu.</param>
        public NavigationFrameModel AddViewModel(ViewModelBase view, string name)
        {
            // The click command captures the view, so a click always reloads that same view model
            // through LoadViewModel.
            var navigationItem = new NavigationFrameModel(view, name,
                new RelayCommand(param => LoadViewModel(view)));
            navigationItem.Height = _heightMenuItem;
            ViewModels.Add(navigationItem);
            return navigationItem;
        }

        /// <summary>
        /// Adds all submenu elements (in Navigation Menu component of plugin) to ViewModel
        /// </summary>
        /// <param name="subMenuElements">Submenu Items to add</param>
        /// <param name="navigationFrameModel">Corresponding mainmenu  to add submenu.</param>
        public void AddSubElementsToNavigationFrameModel(List<GroupElement> subMenuElements, NavigationFrameModel navigationFrameModel)
        {
            // Null or empty lists leave the entry untouched, so an entry without children keeps an
            // empty SubElements list and LoadViewModel does not open a submenu for it.
            if (subMenuElements != null)
            {
                if (subMenuElements.Any())
                {
                    navigationFrameModel.GroupElements = subMenuElements;
                    foreach (var element in subMenuElements)
                    {
                        AddViewModelToSubMenu(element, navigationFrameModel);
                    }

                }
            }
        }

        /// <summary>
        /// Adds a submenu item for the group element to the given menu item.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="navigationFrameModel"></param>
        private void AddViewModelToSubMenu(GroupElement element, NavigationFrameModel navigationFrameModel)
        {
            //left item with an increasing index, with following criteria
            //- no child item -> style without index picture)
            //- child items -> indexpicture is visible
            var navigationFrameModelSubMenuItem = new NavigationFrameModel(null, element.Name, null);
            navigationFrameModelSubMenuItem.Parent = navigationFrameModel;
            // The click command captures the new item itself, so LoadSubMenuViewModel receives the
            // entry that was clicked.
            navigationFrameModelSubMenuItem.ClickCommand = new RelayCommand(param => LoadSubMenuViewModel(navigationFrameModelSubMenuItem));

            navigationFrameModelSubMenuItem.Height = _heightSubMenuItem;

            // Height grows with name length: 30 characters gives 18 × 2 = 36, 50 characters gives
            // 18 × 3 = 54, up to 27 keeps 18.
            if (element.Name.Length > 45)
                navigationFrameModelSubMenuItem.Height = navigationFrameModelSubMenuItem.Height * 3;
            else if (element.Name.Length > 27)
                //Long text with two lines, increase item height (means more relative vertical space between preceding menu item and this
                navigationFrameModelSubMenuItem.Height = navigationFrameModelSubMenuItem.Height * 2;
            
            navigationFrameModel.SubElements.Add(navigationFrameModelSubMenuItem);
        }

        /// <summary>
        /// Lädt die oberste Ansicht im Navigation Menu beim start.
        /// </summary>
        public void LoadFirst()
        {
            // Picks the first entry that has a view model; with no such entry First throws.
            var viewModel = ViewModels.First(x => x.ViewModel != null).ViewModel;
            LoadViewModel(viewModel);

        }

        /// <summary>
        /// Deselects every top-level entry and shows a new start page; the history list is left as
        /// it is.
        /// </summary>
        public void LoadStartPage()
        {
            foreach (var element in ViewModels)
            {
                element.Color = _colorDeselected;
                element.TextColor = _textColorDeselected;
                element.SubMenuVisibility = Visibility.Collapsed;
            }
            CurrentViewModel = new StartPageViewModel();
        }

        /// <summary>
        /// Opens the submenu of the given navigation frame model.
        /// </summary>
        /// <param name="navigationFrameModel">Model whose submenu is opened.</param>
        private void OpenSubMenu(NavigationFrameModel navigationFrameModel)
        {
            // Children start deselected and collapsed each time their parent is opened, so no
            // earlier submenu selection stays highlighted.
            navigationFrameModel.SubMenuVisibility = Visibility.Visible;
            foreach (var element in navigationFrameModel.SubElements)
            {
                element.Color = _colorDeselected;
                element.TextColor = _textColorDeselected;
                element.SubMenuVisibility = Visibility.Collapsed;
            }
            CollectionViewSource.GetDefaultView(navigationFrameModel.SubElements).Refresh();
        }

        /// <summary>
        /// Writes History for back button.
        /// </summary>
        /// <param name="selectedItem"></param>
        public void AddToHistory(NavigationFrameModel selectedItem)
        {
            // An entry with the same parent marks the level being re-chosen; it and every deeper
            // entry after it are dropped. Example: history [A, B] where B's parent is A; choosing
            // C whose parent is A's parent removes A and B, leaving [C].
            if (_history.Any(h => h.Parent == selectedItem.Parent))
            {
                var index = _history.IndexOf(_history.First(h => h.Parent == selectedItem.Parent));

                // Removes from the end until the matching index is gone, so the list is cut back
                // to the entries before it.
                while (_history.Any() && (_history.IndexOf(_history.Last())) >= index)
                {
                    _history.Remove(_history.Last());
                }
            }
            _history.Add(selectedItem);
        }

        /// <summary>
        /// Moves backwards on navigation frame.
        /// </summary>
        private void Back()
        {
            // Leaving an article page only restores the previous view; history is untouched, and
            // the button hides when history is empty.
            if (CurrentViewModel is ArticlePageViewModel)
            {
                CurrentViewModel = _lastViewModel;
                if (!_history.Any())
                    BackButtonVisibility = Visibility.Hidden;
            }
            else if (_history.Any())
            {
                // With several entries the last is dropped and the one before it reloaded.
                // Example: [X, Y] becomes [X]; reloading X calls AddToHistory, which removes X and
                // re-adds it, so the result is [X] again.
                if (_history.Count > 1)
                {
                    _history.Remove(_history.Last());
                    LoadSubMenuViewModel(_history.Last());
                }
                else
                {
                    // With one entry the top-level view is reloaded through its parent, which
                    // clears the history. A parent without a view model makes LoadViewModel return
                    // without change.
                    LoadViewModel(_history.First().Parent.ViewModel);
                }
            }
        }

        /// <summary>
        /// Displays the article detail page.
        /// </summary>
        /// <param name="article">Article whose groups define serie, version and optic.</param>
        /// <param name="cct">Cct which was selected before, if empty default will be choosen.</param>
        public void LoadArticlePageViewModel(Article article,string cct)
        {
            BackButtonVisibility = Visibility.Visible;

            // The article must have groups "Group1" to "Group5", each with at least one element;
            // the first element of each is used, otherwise the lookups throw.
            var mainGroupElement = article.Groups["Group1"].Elements.Values.First();
            var familyGroupElement = article.Groups["Group2"].Elements.Values.First();
            var serieGroupElement = article.Groups["Group3"].Elements.Values.First();
            var versionGroupElement = article.Groups["Group4"].Elements.Values.First();
            var opticGroupElement = article.Groups["Group5"].Elements.Values.First();

            var viewModel = Modules.Kernel.GetInstance().Get<ArticlePageViewModel>();
            viewModel.ShowSerie(serieGroupElement, mainGroupElement.Name, familyGroupElement.Name);
            viewModel.SelectedVersion = versionGroupElement.Name;
            viewModel.SelectedOptic = opticGroupElement.Name;
            // A cct equal to the default combo-box text keeps the article page's own default color
            // temperature.
            if (cct != CatalogueResource.ComboBox6Text) viewModel.SelectedColorTemperature = cct;
            // Remembering the current view first lets Back and LoadSubMenuViewModel return to it.
            _lastViewModel = CurrentViewModel;
            CurrentViewModel = viewModel;
        }

        public void LoadArticlePageViewModel(GroupElement serie, string group1Name, string group2Name)
        {
            BackButtonVisibility = Visibility.Visible;

            // Same as the article overload, but the series and group names are supplied directly
            // without the version, optic or color temperature.
            var viewModel = Modules.Kernel.GetInstance().Get<ArticlePageViewModel>();
            viewModel.ShowSerie(serie, group1Name, group2Name);
            _lastViewModel = CurrentViewModel;
            CurrentViewModel = viewModel;
        }

    }
}
