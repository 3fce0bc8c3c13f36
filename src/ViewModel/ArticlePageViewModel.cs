/*
 * Drives a cascading product selector over the articles in `_databaseAccess`. `ShowSerie` fixes
 * the group 1–3 filters. Versions (Group4), optics (Group5), colour temperatures and equipments
 * are then each rebuilt from the full article set, and each selection setter triggers the next
 * level. Choosing an equipment builds the details view model and loads that article's pictures,
 * texts and link/datasheet visibility, which the commands then act on. A dispatcher timer keeps
 * the send button in step with whether a DIALux process is running.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Dial.Infrastructure.Logging;
using Dial.PlugInComponents.Model;
using Ninject;
using PremiumPlugInTemplate.Controller;
using PremiumPlugInTemplate.Repository;

namespace PremiumPlugInTemplate.ViewModel
{
    internal class ArticlePageViewModel : ViewModelBase
    {
        private DatabaseAccess _databaseAccess;
        private PictureRepository _pictureRepository;
        private DataSheetRepository _dataSheetRepository;
        private WebsiteLinkController _websiteLinkController;

        private ILogger _logger;
        private Article _article;
        /// <summary>
        /// Created and started in the constructor; its tick refreshes `DialuxButtonEnabled`.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Filter values for groups 1–3, set only by `ShowSerie`; null, whitespace or "-" means
        /// that group does not restrict articles (see `IsWithinGroup`).
        /// </summary>
        private string _selectedApplication;
        private string _selectedFamily;
        private string _selectedSerie;

        private string _articleName;
        private string _articleNumber;
        private string _articleDescription;
        private ImageSource _ldc;
        private ObservableCollection<string> _optics;
        private string _selectedOptic;
        private ObservableCollection<string> _versions;
        private string _selectedVersion;
        private ObservableCollection<string> _colorTemperatures;
        private string _selectedColorTemperature;
        private bool _dialuxButtonEnabled;
        private ObservableCollection<Equipment> _equipments;
        private Equipment _selectedEquipment;

        #region Properties

        public string ArticleName
        {
            get { return _articleName; }
            set
            {
                _articleName = value;
                RaisePropertyChanged("ArticleName");
            }
        }

        public string ArticleNumber
        {
            get { return _articleNumber; }
            set
            {
                _articleNumber = value;
                RaisePropertyChanged("ArticleNumber");
            }
        }

        public string ArticleDescription
        {
            get { return _articleDescription; }
            set
            {
                _articleDescription = value;
                RaisePropertyChanged("ArticleDescription");
            }
        }

        public ImageSource Ldc
        {
            get { return _ldc; }
            set
            {
                _ldc = value;
                RaisePropertyChanged("Ldc");
            }
        }

        /// <summary>
        /// Replaced with a new instance on each equipment selection, so `SelectedEquipment` raises
        /// the change itself.
        /// </summary>
        public ArticleDetailsViewModel ArticleDetails { get; set; }

        public PictureViewerViewModel PictureViewer { get; set; }
        #endregion

        #region Detail panel
        public ICommand SendToDialuxCommand { get; set; }
        public ICommand ExportPhotometryCommand { get; set; }
        public ICommand ExportIesXmlCommand { get; set; }
        public ICommand ViewDataSheetCommand { get; set; }
        public ICommand OpenArticleOnWebsiteCommand { get; set; }
        /// <summary>
        /// Auto-properties without notification; `ShowArticle` raises their change events after
        /// setting them.
        /// </summary>
        public Visibility WebsiteLinkVisibility { get; set; }
        public Visibility DatasheetVisibility { get; set; }

        public ObservableCollection<Equipment> Equipments
        {
            get { return _equipments; }
            set
            {
                _equipments = value;
                RaisePropertyChanged("Equipments");
            }
        }

        public ObservableCollection<string> Optics
        {
            get { return _optics; }
            set
            {
                _optics = value;
                RaisePropertyChanged("Optics");
            }
        }

        /// <summary>
        /// Any assignment, even of the same value, recomputes the colour temperatures and through
        /// them the equipment list.
        /// </summary>
        public string SelectedOptic
        {
            get { return _selectedOptic; }
            set
            {
                _selectedOptic = value;
                RaisePropertyChanged("SelectedOptic");
                ShowColorTemperatures();
            }
        }

        public ObservableCollection<string> Versions
        {
            get { return _versions; }
            set
            {
                _versions = value;
                RaisePropertyChanged("Versions");
            }
        }

        /// <summary>
        /// Any assignment rebuilds the optics list, which cascades down to colour temperatures and
        /// equipments.
        /// </summary>
        public string SelectedVersion
        {
            get { return _selectedVersion; }
            set
            {
                _selectedVersion = value;
                RaisePropertyChanged("SelectedVersion");
                ShowOptics();
            }
        }

        public ObservableCollection<string> ColorTemperatures
        {
            get { return _colorTemperatures; }
            set
            {
                _colorTemperatures = value;
                RaisePropertyChanged("ColorTemperatures");
            }
        }

        /// <summary>
        /// Triggers `ShowLamps`, which strips the trailing " K" from this value to match lamp
        /// temperatures.
        /// </summary>
        public string SelectedColorTemperature
        {
            get { return _selectedColorTemperature; }
            set
            {
                _selectedColorTemperature = value;
                RaisePropertyChanged("SelectedColorTemperature");
                ShowLamps();
            }
        }

        /// <summary>
        /// A null value is ignored, so when the equipment list comes back empty the previous
        /// equipment, details and article stay on screen.
        /// </summary>
        public Equipment SelectedEquipment
        {
            get { return _selectedEquipment; }
            set
            {
                if (value == null) { return; }
                _selectedEquipment = value;
                RaisePropertyChanged("SelectedEquipment");
                ArticleDetails = new ArticleDetailsViewModel(SelectedEquipment.UsedInArticle, value);
                RaisePropertyChanged("ArticleDetails");
                ShowArticle(SelectedEquipment.UsedInArticle);
            }
        }

        public bool DialuxButtonEnabled
        {
            get { return this._dialuxButtonEnabled; }
            set
            {
                this._dialuxButtonEnabled = value;
                this.RaisePropertyChanged(() => this.DialuxButtonEnabled);
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// The logger is created per type, and each command wraps a private method and ignores its
        /// parameter. The timer starts here, so the button state is polled from construction on.
        /// </summary>
        public ArticlePageViewModel(
            DatabaseAccess databaseAccess,
            PictureRepository pictureRepository,
            LoggingController loggingController,
            DataSheetRepository dataSheetRepository,
            WebsiteLinkController websiteLinkController)
        {
            _databaseAccess = databaseAccess;
            _pictureRepository = pictureRepository;
            _dataSheetRepository = dataSheetRepository;
            _logger = loggingController.Factory.CreateForType<ArticlePageViewModel>();
            _websiteLinkController = websiteLinkController;

            SendToDialuxCommand = new RelayCommand(x => { SendToDialux(); });
            ExportPhotometryCommand = new RelayCommand(x => { ExportPhotometry(); });
            ExportIesXmlCommand = new RelayCommand(x => { ExportIesXml(); });
            ViewDataSheetCommand = new RelayCommand(x => { ViewDataSheet(); });
            OpenArticleOnWebsiteCommand = new RelayCommand(x => { OpenArticleOnWebsite(); });
            StartDialuxTimer();
        }

        /// <summary>
        /// DispatcherTimer ticks on the dispatcher thread, so the property change is raised there.
        /// With 100 ms the process list is scanned about ten times a second.
        /// </summary>
        private void StartDialuxTimer()
        {
            _timer = new DispatcherTimer();
            _timer.Tick += (sender, args) =>
            {
                DialuxButtonEnabled = Process.GetProcessesByName("DIALux").Any();
            };
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            _timer.Start();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Entry point of the cascade: stores the two group names and the element's name as the
        /// group 1–3 filters, then rebuilds versions and everything below them.
        /// </summary>
        public void ShowSerie(GroupElement element, string group1Name, string group2Name)
        {
            _selectedApplication = group1Name;
            _selectedFamily = group2Name;
            _selectedSerie = element.Name;
            ShowVersions();
        }

        /// <summary>
        /// Group n is looked up under the key "Group" + n. For group 3 and filter "X", the article
        /// passes if any element of its "Group3" entry is named exactly "X". An empty, whitespace
        /// or "-" filter passes every article.
        /// </summary>
        private bool IsWithinGroup(Article article, int group, string filterValue)
        {
            if (string.IsNullOrWhiteSpace(filterValue) || filterValue.Equals("-")) { return true; }
            return article.Groups["Group" + group].Elements.Values.Any(e => e.Name.Equals(filterValue));
        }

        /// <summary>
        /// Collects the names of all Group4 elements of articles matching groups 1–3, ordered by
        /// SortNo then Name, without duplicates.
        /// </summary>
        private void ShowVersions()
        {
            Versions = new ObservableCollection<string>(_databaseAccess.Articles.Values
                .Where(a => IsWithinGroup(a, 1, _selectedApplication))
                .Where(a => IsWithinGroup(a, 2, _selectedFamily))
                .Where(a => IsWithinGroup(a, 3, _selectedSerie))
                .SelectMany(a => a.Groups.Where(e => e.Key.Equals("Group4")))
                .SelectMany(p => p.Value.Elements.Values)
                .OrderBy(g => g.SortNo)
                .ThenBy(g => g.Name)
                .Select(g => g.Name)
                .Distinct());

            // The "-" placeholder keeps the list selectable; `IsWithinGroup` treats it as no
            // filter, so lower levels are not restricted by version.
            if (!Versions.Any()) { Versions.Add("-"); }

            // Always assigns, so the setter always runs `ShowOptics` even if the first version is
            // unchanged.
            SelectedVersion = Versions.FirstOrDefault();
        }
        /// <summary>
        /// Same as `ShowVersions` one level down, with the selected version added as the group 4
        /// filter.
        /// </summary>
        private void ShowOptics()
        {            
            Optics = new ObservableCollection<string>(_databaseAccess.Articles.Values
                .Where(a => IsWithinGroup(a, 1, _selectedApplication))
                .Where(a => IsWithinGroup(a, 2, _selectedFamily))
                .Where(a => IsWithinGroup(a, 3, _selectedSerie))
                .Where(a => IsWithinGroup(a, 4, _selectedVersion))
                .SelectMany(a => a.Groups.Where(e => e.Key.Equals("Group5")))
                .SelectMany(p => p.Value.Elements.Values)
                .OrderBy(g => g.SortNo)
                .ThenBy(g => g.Name)
                .Select(g => g.Name)
                .Distinct());

            if (!Optics.Any()) { Optics.Add("-"); }

            // A still-valid optic is kept, but the setter would not run then, so
            // `ShowColorTemperatures` is called directly. Either way the colour temperatures are
            // rebuilt exactly once.
            if (!Optics.Contains(SelectedOptic))
            {
                SelectedOptic = Optics.FirstOrDefault();
            }
            else ShowColorTemperatures();
        }

        /// <summary>
        /// Filters on groups 1–5, then lists each distinct lamp temperature of the matching
        /// articles as text such as "3000 K".
        /// </summary>
        private void ShowColorTemperatures()
        {
            var filteredArticles = _databaseAccess.Articles.Values
                .Where(a => IsWithinGroup(a, 1, _selectedApplication))
                .Where(a => IsWithinGroup(a, 2, _selectedFamily))
                .Where(a => IsWithinGroup(a, 3, _selectedSerie))
                .Where(a => IsWithinGroup(a, 4, _selectedVersion))
                .Where(a => IsWithinGroup(a, 5, _selectedOptic)).ToList();


            // Sorting is on the text, not the number, so "10000 K" comes before "2700 K".
            ColorTemperatures = new ObservableCollection<string>(filteredArticles
                .SelectMany(a => a.Lamps)
                .Select(l => l.ColorTemperature + " K")
                .Distinct().OrderBy(x => x));

            // A current value still in the list is kept. Otherwise "4000 K" is preferred if
            // present, else the first entry, which is null when no lamps matched.
            if (!ColorTemperatures.Contains(SelectedColorTemperature))
            {
                SelectedColorTemperature = ColorTemperatures.Contains("4000 K") ? "4000 K" : ColorTemperatures.FirstOrDefault();
            }
            else ShowLamps();
        }
        

        /// <summary>
        /// `match` compares a lamp's `ColorTemperature` with the selection minus trailing 'K' and
        /// space characters, e.g. "4000 K" becomes "4000". Only equipments that themselves carry a
        /// matching lamp are listed, not every equipment of a matching article.
        /// </summary>
        private void ShowLamps()
        {
            Func<Lamp, bool> match = l => (l.ColorTemperature.Equals(_selectedColorTemperature.TrimEnd('K', ' ')));
            Equipments = new ObservableCollection<Equipment>(
                _databaseAccess.Articles.Values
                .Where(a => IsWithinGroup(a, 1, _selectedApplication))
                .Where(a => IsWithinGroup(a, 2, _selectedFamily))
                .Where(a => IsWithinGroup(a, 3, _selectedSerie))
                .Where(a => IsWithinGroup(a, 4, _selectedVersion))
                .Where(a => IsWithinGroup(a, 5, _selectedOptic))
                .Where(a => a.Lamps.Any(match))
                .SelectMany(a => a.Equipments.Where(e => e.Lamps.Any(match)))
                .Select(e =>
                {
                    // This writes onto the `Equipment` objects held by the articles. Each pair of
                    // spaces becomes one, so three spaces become two. Lamps[0] exists because the
                    // equipment passed `Lamps.Any(match)`.
                    e.NrLampsAndName = e.Lamps[0].Name.Replace("  ", " "); return e;
                })
                .OrderByDescending(e => e.Lamps[0].Power)
                .ThenBy(e => e.NrLampsAndName));

            // On an empty list this is null, which the setter ignores.
            SelectedEquipment = Equipments.FirstOrDefault();
        }
        

        /// <summary>
        /// `_article` set here is what every command acts on, so the commands use the last article
        /// shown. A new picture viewer is taken from the kernel on each call.
        /// </summary>
        public void ShowArticle(Article article)
        {
            _article = article;

            Ldc = _pictureRepository.GetLdc(_article.Ldc, 216);
            ArticleName = _article.Name;
            ArticleNumber = _article.Number;
            ArticleDescription = _article.DescriptionText;
            PictureViewer = Modules.Kernel.GetInstance().Get<PictureViewerViewModel>();
            PictureViewer.LoadArticlePictures(_article);
            RaisePropertyChanged("PictureViewer");
            // The website link is Hidden, keeping its layout space, while an unavailable datasheet
            // is Collapsed and takes none.
            WebsiteLinkVisibility = _websiteLinkController.WebsiteLinkAvailable(article) ? Visibility.Visible : Visibility.Hidden;
            DatasheetVisibility = _dataSheetRepository.DatasheetAvailable(article) ? Visibility.Visible : Visibility.Collapsed;
            RaisePropertyChanged("WebsiteLinkVisibility");
            RaisePropertyChanged("DatasheetVisibility");
        }

        /// <summary>
        /// Sends the current article together with the selected equipment; `ExportPhotometry` does
        /// the same, while the IES/XML export, datasheet and website commands pass only the
        /// article.
        /// </summary>
        private void SendToDialux()
        {
            _databaseAccess.SendToDialux(_article, SelectedEquipment);
        }

        private void ExportPhotometry()
        {
            _databaseAccess.ExportPhotometry(_article, SelectedEquipment);
        }

        private void ExportIesXml()
        {
            _databaseAccess.ExportIesXml(_article);
        }

        private void ViewDataSheet()
        {
            _dataSheetRepository.ExportDataSheet(_article);
        }

        private void OpenArticleOnWebsite()
        {
            _websiteLinkController.OpenArticleOnWebsite(_article);
        }
        #endregion
    }
}
