/*
 * Runs a filter-and-browse search over the articles held by DatabaseAccess: two text boxes and
 * five combo boxes narrow the list, the first match becomes the selection, and the selection's
 * images and link visibilities are loaded for the view. Setting a combo selection, or running a
 * text search, calls OnSearchCriteriaChanged, which applies the filters in turn, rebuilds the
 * combo lists from the surviving articles and reselects. A shared _fireSearchEvents flag keeps the
 * property setters from starting nested searches while Initialize or a search is writing those
 * same properties. The commands act on SelectedArticle, and a timer polls for a running process of
 * a fixed name to enable one button.
 */
using System;
using Dial.PlugInComponents.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using PremiumPlugInTemplate.Model;
using PremiumPlugInTemplate.Controller;
using PremiumPlugInTemplate.Repository;
using System.Windows.Threading;
using System.Diagnostics;
using System.Linq;

namespace PremiumPlugInTemplate.ViewModel
{
    internal class SpecificationSearchViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Collaborators passed in by the constructor; the search, image, datasheet, navigation and
        /// website calls below all go through them.
        /// </summary>
        private readonly DatabaseAccess _databaseAccess;
        private readonly SearchController _searchController;
        private readonly PictureRepository _pictureRepository;
        private readonly DataSheetRepository _dataSheetRepository;
        private readonly NavigationFrameViewModel _navigationFrameViewModel;
        private readonly WebsiteLinkController _websiteLinkController;

        /// <summary>
        /// Polls for a running process; it is created and started by StartDialuxTimer from the
        /// constructor.
        /// </summary>
        private DispatcherTimer _timer;

        private IEnumerable<SpecSearchArticle> _articles;
        private SpecSearchArticle _selectedArticle;
        /// <summary>
        /// Option lists for the combo boxes; FillComboBoxes rebuilds only those for boxes 1, 4, 5,
        /// 6 and 7, each with that box's default text as the first entry.
        /// </summary>
        private IList<string> _comboBox1Values;
        private IList<string> _comboBox2Values;
        private IList<string> _comboBox3Values;
        private IList<string> _comboBox4Values;
        private IList<string> _comboBox5Values;
        private IList<string> _comboBox6Values;
        private IList<string> _comboBox7Values;
        private IList<string> _comboBox8Values;
        private IList<string> _comboBox9Values;
        private string _selectedComboBox1Value;
        private string _selectedComboBox2Value;
        private string _selectedComboBox3Value;
        private string _selectedComboBox4Value;
        private string _selectedComboBox5Value;
        private string _selectedComboBox6Value;
        private string _selectedComboBox7Value;
        private string _selectedComboBox8Value;
        private string _selectedComboBox9Value;
        private string _textBox1Value;
        private string _textBox2Value;
        private ImageSource _lightDistCurve;
        private ImageSource _productPicture;
        private bool _dialuxButtonEnabled;
        private Visibility _websiteLinkVisibility;
        private Visibility _datasheetVisibility;
        public ICommand TextSearch1Command { get; set; }
        public ICommand TextSearch2Command { get; set; }
        public ICommand TextSearch1LostFocusCommand { get; set; }
        public ICommand TextSearch2LostFocusCommand { get; set; }
        #endregion

        #region Properties
        public IEnumerable<SpecSearchArticle> Articles { get { return _articles; } set { _articles = value; RaisePropertyChanged("Articles"); } }
        /// <summary>
        /// Setting the selection, from the view or from a search, loads that article's images and
        /// visibilities through OnArticleSelected right after notifying.
        /// </summary>
        public SpecSearchArticle SelectedArticle { get { return _selectedArticle; } set { _selectedArticle = value; RaisePropertyChanged("SelectedArticle"); OnArticleSelected(); } }
        public string TextBox1Value { get { return _textBox1Value; } set { _textBox1Value = value; RaisePropertyChanged("TextBox1Value"); } }
        public string TextBox2Value { get { return _textBox2Value; } set { _textBox2Value = value; RaisePropertyChanged("TextBox2Value"); } }
        public IList<string> ComboBox1Values { get { return _comboBox1Values; } set { _comboBox1Values = value; RaisePropertyChanged("ComboBox1Values"); } }
        public IList<string> ComboBox2Values { get { return _comboBox2Values; } set { _comboBox2Values = value; RaisePropertyChanged("ComboBox2Values"); } }
        public IList<string> ComboBox3Values { get { return _comboBox3Values; } set { _comboBox3Values = value; RaisePropertyChanged("ComboBox3Values"); } }
        public IList<string> ComboBox4Values { get { return _comboBox4Values; } set { _comboBox4Values = value; RaisePropertyChanged("ComboBox4Values"); } }
        public IList<string> ComboBox5Values { get { return _comboBox5Values; } set { _comboBox5Values = value; RaisePropertyChanged("ComboBox5Values"); } }
        public IList<string> ComboBox6Values { get { return _comboBox6Values; } set { _comboBox6Values = value; RaisePropertyChanged("ComboBox6Values"); } }
        public IList<string> ComboBox7Values { get { return _comboBox7Values; } set { _comboBox7Values = value; RaisePropertyChanged("ComboBox7Values"); } }
        public IList<string> ComboBox8Values { get { return _comboBox8Values; } set { _comboBox8Values = value; RaisePropertyChanged("ComboBox8Values"); } }
        public IList<string> ComboBox9Values { get { return _comboBox9Values; } set { _comboBox9Values = value; RaisePropertyChanged("ComboBox9Values"); } }
        /// <summary>
        /// Each selection setter runs a full search and passes its box name, so FillComboBoxes can
        /// spare that box's own list; while _fireSearchEvents is false the call returns at once.
        /// </summary>
        public string SelectedComboBox1Value { get { return _selectedComboBox1Value; } set { _selectedComboBox1Value = value; RaisePropertyChanged("SelectedComboBox1Value"); OnSearchCriteriaChanged("ComboBox1"); } }
        public string SelectedComboBox2Value { get { return _selectedComboBox2Value; } set { _selectedComboBox2Value = value; RaisePropertyChanged("SelectedComboBox2Value"); OnSearchCriteriaChanged("ComboBox2"); } }
        public string SelectedComboBox3Value { get { return _selectedComboBox3Value; } set { _selectedComboBox3Value = value; RaisePropertyChanged("SelectedComboBox3Value"); OnSearchCriteriaChanged("ComboBox3"); } }
        public string SelectedComboBox4Value { get { return _selectedComboBox4Value; } set { _selectedComboBox4Value = value; RaisePropertyChanged("SelectedComboBox4Value"); OnSearchCriteriaChanged("ComboBox4"); } }
        public string SelectedComboBox5Value { get { return _selectedComboBox5Value; } set { _selectedComboBox5Value = value; RaisePropertyChanged("SelectedComboBox5Value"); OnSearchCriteriaChanged("ComboBox5"); } }
        public string SelectedComboBox6Value { get { return _selectedComboBox6Value; } set { _selectedComboBox6Value = value; RaisePropertyChanged("SelectedComboBox6Value"); OnSearchCriteriaChanged("ComboBox6"); } }
        public string SelectedComboBox7Value { get { return _selectedComboBox7Value; } set { _selectedComboBox7Value = value; RaisePropertyChanged("SelectedComboBox7Value"); OnSearchCriteriaChanged("ComboBox7"); } }
        public string SelectedComboBox8Value { get { return _selectedComboBox8Value; } set { _selectedComboBox8Value = value; RaisePropertyChanged("SelectedComboBox8Value"); OnSearchCriteriaChanged("ComboBox8"); } }
        public string SelectedComboBox9Value { get { return _selectedComboBox9Value; } set { _selectedComboBox9Value = value; RaisePropertyChanged("SelectedComboBox9Value"); OnSearchCriteriaChanged("ComboBox9"); } }
        public ImageSource LightDistCurve { get { return _lightDistCurve; } set { _lightDistCurve = value; RaisePropertyChanged("LightDistCurve"); } }
        public ImageSource ProductPicture { get { return _productPicture; } set { _productPicture = value; RaisePropertyChanged("ProductPicture"); } }
        public bool DialuxButtonEnabled { get { return _dialuxButtonEnabled; } set { _dialuxButtonEnabled = value; RaisePropertyChanged(() => DialuxButtonEnabled); } }
        public Visibility WebsiteLinkVisibility { get { return _websiteLinkVisibility; } set { _websiteLinkVisibility = value; RaisePropertyChanged(() => WebsiteLinkVisibility); } }
        public Visibility DatasheetVisibility { get { return _datasheetVisibility; } set { _datasheetVisibility = value; RaisePropertyChanged(() => DatasheetVisibility); } }
        #endregion

        /// <summary>
        /// False while Initialize or OnSearchCriteriaChanged is writing selections and lists, so
        /// the setters' calls back into the search return at once instead of starting a nested
        /// search.
        /// </summary>
        private bool _fireSearchEvents = true;

        #region Constructor
        /// <summary>
        /// Only the polling timer starts here; Articles and the combo lists stay null until
        /// Initialize runs.
        /// </summary>
        public SpecificationSearchViewModel(DatabaseAccess databaseAccess, SearchController searchController, PictureRepository pictureRepository, DataSheetRepository dataSheetRepository, NavigationFrameViewModel navigationFrame, WebsiteLinkController websiteLinkController)
        {
            _databaseAccess = databaseAccess;
            _searchController = searchController;
            _pictureRepository = pictureRepository;
            _dataSheetRepository = dataSheetRepository;
            _navigationFrameViewModel = navigationFrame;
            _websiteLinkController = websiteLinkController;

            TextSearch1Command = new RelayCommand(TextSearch1);
            TextSearch2Command = new RelayCommand(TextSearch2);
            TextSearch1LostFocusCommand = new RelayCommand(SearchForText1);
            TextSearch2LostFocusCommand = new RelayCommand(SearchForText2);
            StartDialuxTimer();
        }

        private void StartDialuxTimer()
        {
            _timer = new DispatcherTimer();
            _timer.Tick += (sender, args) =>
            {
                // The tick runs on the dispatcher thread that created the timer, so the change
                // notification reaches the bound button on that thread. The button is enabled
                // whenever at least one process with that name exists.
                DialuxButtonEnabled = Process.GetProcessesByName("DIALux").Any();
            };
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            _timer.Start();
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each read of these command properties builds a new RelayCommand. Initialize is guarded,
        /// so a reset requested during a search does nothing.
        /// </summary>
        public ICommand ResetSearchCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Initialize();
                });
            }
        }

        /// <summary>
        /// This command and the ones after it can execute only while an article is selected, and
        /// each acts on the wrapped BaseArticle.
        /// </summary>
        public ICommand SendToDialuxCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    _databaseAccess.SendToDialux(SelectedArticle.BaseArticle);
                },
                    _ => SelectedArticle != null);
            }
        }

        public ICommand ExportPhotometryCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    _databaseAccess.ExportPhotometry(SelectedArticle.BaseArticle, null);
                },
                    _ => SelectedArticle != null);
            }
        }

        public ICommand ExportIesXmlCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    _databaseAccess.ExportIesXml(SelectedArticle.BaseArticle);
                },
                    _ => SelectedArticle != null);
            }
        }

        public ICommand ViewDataSheetCommand
        {
            get
            {
                return new RelayCommand(o =>
                    {
                        _dataSheetRepository.ExportDataSheet(SelectedArticle.BaseArticle);
                    },
                    _ => SelectedArticle != null);
            }
        }

        public ICommand ViewOnArticlePageCommand
        {
            get
            {
                return new RelayCommand(o =>
                    {
                        // Passes the current ComboBox6 selection along, which is either a value
                        // from the ColorTemperature list or that box's default text.
                        _navigationFrameViewModel.LoadArticlePageViewModel(SelectedArticle.BaseArticle, SelectedComboBox6Value);
                    },
                    _ => SelectedArticle != null);
            }
        }

        public ICommand OpenArticleOnWebsiteCommand
        {
            get
            {
                return new RelayCommand(o =>
                    {
                        _websiteLinkController.OpenArticleOnWebsite(SelectedArticle.BaseArticle);
                    },
                    _ => SelectedArticle != null);
            }
        }
        #endregion

        #region Search controll methods
        public void Initialize()
        {
            // Returns without resetting when a search or another reset is already in progress.
            if (!_fireSearchEvents) return;
            _fireSearchEvents = false;

            // Loads every article, ignoring the current filters, sorted by Number and wrapped as
            // SpecSearchArticle.
            Articles = _databaseAccess.Articles.Values.OrderBy(a => a.Number).ToList().ConvertAll(x => new SpecSearchArticle(x));
            // First needs at least one article and throws on an empty collection.
            SelectedArticle = Articles.First();
            // Passing string.Empty rebuilds all five lists, and because the || short-circuits,
            // Equals is never called on the selections, which are still null on the first call.
            FillComboBoxes(Articles.Select(x => x.BaseArticle).ToList(), string.Empty);
            // These assignments reach OnSearchCriteriaChanged, but the cleared guard makes it
            // return, so the defaults are set without running five searches.
            SelectedComboBox1Value = Resources.CatalogueResource.ComboBox1Text;
            SelectedComboBox4Value = Resources.CatalogueResource.ComboBox4Text;
            SelectedComboBox5Value = Resources.CatalogueResource.ComboBox5Text;
            SelectedComboBox6Value = Resources.CatalogueResource.ComboBox6Text;
            SelectedComboBox7Value = Resources.CatalogueResource.ComboBox7Text;
            TextBox1Value = string.Empty;
            TextBox2Value = string.Empty;

            _fireSearchEvents = true;
        }

        /// <summary>
        /// Rebuilds each combo list from the given articles, except the list of the box named in
        /// comboBox, which is rebuilt only while its selection is still the default text. Example:
        /// choosing a wattage calls this with "ComboBox4"; ComboBox4Values is not rebuilt from
        /// articles already narrowed by that choice, while lists 1, 5, 6 and 7 are rebuilt from the
        /// filtered articles.
        /// </summary>
        private void FillComboBoxes(IList<Article> articles, string comboBox)
        {
            if (!comboBox.Equals("ComboBox1") || SelectedComboBox1Value.Equals(Resources.CatalogueResource.ComboBox1Text))
            {
                ComboBox1Values = _searchController.Get.MountingTypes(articles).AddDefault(Resources.CatalogueResource.ComboBox1Text);
            }
            if (!comboBox.Equals("ComboBox4") || SelectedComboBox4Value.Equals(Resources.CatalogueResource.ComboBox4Text))
            {
                ComboBox4Values = _searchController.Get.LampWattages(articles).AddDefault(Resources.CatalogueResource.ComboBox4Text);
            }
            if (!comboBox.Equals("ComboBox5") || SelectedComboBox5Value.Equals(Resources.CatalogueResource.ComboBox5Text))
            {
                ComboBox5Values = _searchController.Get.LampFluxes(articles).AddDefault(Resources.CatalogueResource.ComboBox5Text);
            }
            if (!comboBox.Equals("ComboBox6") || SelectedComboBox6Value.Equals(Resources.CatalogueResource.ComboBox6Text))
            {
                ComboBox6Values = _searchController.Get.ColorTemperature(articles).AddDefault(Resources.CatalogueResource.ComboBox6Text);
            }
            if (!comboBox.Equals("ComboBox7") || SelectedComboBox7Value.Equals(Resources.CatalogueResource.ComboBox7Text))
            {
                ComboBox7Values = _searchController.Get.LightOutputRatios(articles).AddDefault(Resources.CatalogueResource.ComboBox7Text);
            }
        }

        /// <summary>
        /// Runs the search with no box to spare, so all five lists are rebuilt; the text searches
        /// use this.
        /// </summary>
        private void OnSearchCriteriaChanged()
        {
            OnSearchCriteriaChanged(String.Empty);
        }

        private void OnSearchCriteriaChanged(string comboBox)
        {
            // Ignored while another search or Initialize holds the guard, so selection changes
            // made during this pass cannot start a nested search.
            if (!_fireSearchEvents) return;
            _fireSearchEvents = false;

            // Each search starts again from the full article set, so all criteria are applied
            // together rather than narrowing the previous result.
            IList<Article> articles = _databaseAccess.Articles.Values.ToList();

            // The text filters apply only when their box holds non-blank text; the combo filters
            // always run and get each box's current list and selection.
            if (!string.IsNullOrWhiteSpace(TextBox1Value)) articles = _searchController.FilterBy.ArticleName(articles, TextBox1Value);
            if (!string.IsNullOrWhiteSpace(TextBox2Value)) articles = _searchController.FilterBy.ArticleNumber(articles, TextBox2Value);
            articles = _searchController.FilterBy.MountingType(articles, ComboBox1Values, SelectedComboBox1Value);
            articles = _searchController.FilterBy.LampWattage(articles, ComboBox4Values, SelectedComboBox4Value);
            articles = _searchController.FilterBy.LampFlux(articles, ComboBox5Values, SelectedComboBox5Value);
            articles = _searchController.FilterBy.ColorTemperature(articles, ComboBox6Values, SelectedComboBox6Value);
            articles = _searchController.FilterBy.LightOutputRatio(articles, ComboBox7Values, SelectedComboBox7Value);
            
            // The lists are rebuilt after filtering, from the articles that passed every
            // criterion.
            FillComboBoxes(articles, comboBox);

            Articles = articles.OrderBy(a => a.Number).ToList().ConvertAll(x => new SpecSearchArticle(x));
            // FirstOrDefault gives null when nothing matches, which clears the images in
            // OnArticleSelected and makes the commands' CanExecute checks fail.
            SelectedArticle = Articles.FirstOrDefault();

            _fireSearchEvents = true;
        }

        private void OnArticleSelected()
        {
            if (_selectedArticle != null)
            {
                LightDistCurve = _pictureRepository.GetLdc(_selectedArticle.BaseArticle.Ldc, 103);
                ProductPicture = _pictureRepository.LoadPicture(_selectedArticle.BaseArticle.Picture);
                // Hidden keeps the link's layout space when no link is available, whereas the
                // datasheet below uses Collapsed and gives up its space.
                WebsiteLinkVisibility = _websiteLinkController.WebsiteLinkAvailable(_selectedArticle.BaseArticle) ? Visibility.Visible : Visibility.Hidden;
                DatasheetVisibility = _dataSheetRepository.DatasheetAvailable(_selectedArticle.BaseArticle) ?  Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                // With no selection both images are cleared, but the link and datasheet
                // visibilities keep their last values.
                LightDistCurve = ProductPicture = null;
            }
        }
        #endregion

        public void TextSearch1(object param)
        {
            // Keyboard.IsKeyDown reads the key state at the moment the command runs, so the search
            // starts only if Return is held during that call.
            if (Keyboard.IsKeyDown(Key.Return)) SearchForText1(param);
        }

        public void SearchForText1(object param)
        {
            // The as cast yields null for a non-string parameter, and the IsNullOrWhiteSpace check
            // then skips the name filter.
            var s = param as string;
            // Initialize first resets every criterion, so a name search drops any article-number
            // text and combo choices. Example: with "123" in the number box, a search for the name
            // "X" leaves TextBox2Value empty and filters by "X" alone.
            Initialize();
            TextBox1Value = s;
            OnSearchCriteriaChanged();
        }

        public void TextSearch2(object param)
        {
            if (Keyboard.IsKeyDown(Key.Return)) SearchForText2(param);
        }

        public void SearchForText2(object param)
        {
            var s = param as string;
            // Same reset as in SearchForText1: a number search clears the name text and the combo
            // choices before filtering.
            Initialize();
            TextBox2Value = s;
            OnSearchCriteriaChanged();
        }
    }

    public static class DynamicListExtensions
    {
        /// <summary>
        /// Returns a new list with the default first and the items after it, and leaves the input
        /// list unchanged. Example: ["a", "b"] with default "d" gives ["d", "a", "b"].
        /// </summary>
        public static IList<string> AddDefault(this IList<string> list, string @default)
        {
            return new List<string>() { @default }.Concat(list).ToList();
        }
    }
}
