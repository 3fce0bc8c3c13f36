/*
 * Builds the plug-in's main window state by pulling five child view models from the Ninject
 * kernel, registering them as top-level entries of the shared navigation frame, and filling the
 * two picture-search entries with two levels of submenu items from the search controller. Entries
 * must be added before submenus are filled, because the submenu loaders locate their root entry by
 * position among the picture-search entries. After that the frame opens either the start page or
 * its first entry. Closing the window deletes the temporary PDF files held by the data-sheet
 * repository.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Ninject;
using PremiumPlugInTemplate.Controller;
using PremiumPlugInTemplate.Repository;
using PremiumPlugInTemplate.Resources;

namespace PremiumPlugInTemplate.ViewModel
{
    /// <summary>
    /// The Main View of the Plugin.
    /// </summary>
    internal class MainContentViewModel : ViewModelBase
    {

        /// <summary>
        /// The navigation frame passed in is configured here but only published through
        /// NavigationFrame once InitializeNavigationMenu has finished.
        /// </summary>
        public MainContentViewModel(DatabaseAccess databaseAccess, SearchController searchController, NavigationFrameViewModel navigationFrameViewModel, DataSheetRepository dataSheetRepository)
        {
            _databaseAccess = databaseAccess;
            _searchController = searchController;
            _dataSheetRepository = dataSheetRepository;
            WindowTitle = Resources.Configuration.WindowTitle;
            // The command parameter is ignored; every invocation opens the same manufacturer link.
            OpenWebsiteCommand = new RelayCommand(x => OpenManufacturerWebsite());
            InitializeNavigationMenu(navigationFrameViewModel);
        }

        public ICommand OpenWebsiteCommand { get; set; }

        private DatabaseAccess _databaseAccess;
        private SearchController _searchController;
        private DataSheetRepository _dataSheetRepository;

        /// <summary>
        /// Width window title of the PlugIn (Parameter in configuration xml)
        /// </summary>
        public string WindowTitle { get; set; }

        public NavigationFrameViewModel NavigationFrame { get; set; }

        /// <summary>
        /// Order matters: the application search is added before the family search, so First and
        /// Last over picture-search entries later find them in that order. Submenus are filled
        /// before the start page loads, because LoadViewModel reads GroupElements and SubElements.
        /// </summary>
        private void InitializeNavigationMenu(NavigationFrameViewModel navigationFrame)
        {
            var viewModelApplicationSearch = Modules.Kernel.GetInstance().Get<PictureSearchViewModel>();
            var viewModelFamilySearch = Modules.Kernel.GetInstance().Get<PictureSearchViewModel>();
            var viewModelSpecificationSearch = Modules.Kernel.GetInstance().Get<SpecificationSearchViewModel>();
            var viewUpdate = Modules.Kernel.GetInstance().Get<UpdateViewModel>();
            var viewManufacturer = Modules.Kernel.GetInstance().Get<ManufacturerViewModel>();

            // MainGroup tells each picture-search instance which group its leaf clicks fill,
            // Application or Family.
            viewModelApplicationSearch.MainGroup = "Group1";
            viewModelFamilySearch.MainGroup = "Group2";

            navigationFrame.AddViewModel(viewModelApplicationSearch, CatalogueResource.SearchByApplication);
            navigationFrame.AddViewModel(viewModelFamilySearch, CatalogueResource.SearchByProductFamily);
            navigationFrame.AddViewModel(viewModelSpecificationSearch, CatalogueResource.SearchBySpecifications);
            navigationFrame.AddViewModel(viewUpdate, CatalogueResource.Update);
            navigationFrame.AddViewModel(viewManufacturer, CatalogueResource.Manufacturer);

            // Both submenu trees must exist before LoadStartPage, since LoadFirst opens the first
            // entry with its submenu.
            LoadApplicationSearchSubmenu(navigationFrame);
            LoadFamilySearchSubmenu(navigationFrame);
            LoadStartPage(navigationFrame);
            NavigationFrame = navigationFrame;
        }

        private void LoadStartPage(NavigationFrameViewModel navigationFrame)
        {
            // When the setting converts to true the start page is shown; otherwise the first
            // navigation entry is loaded.
            if (Convert.ToBoolean(Configuration.ShowStartPage))
            {
                navigationFrame.LoadStartPage();
            }
            else
            {
                navigationFrame.LoadFirst();
            }
        }

        /// <summary>
        /// Fills two levels under the first picture-search entry: level-1 items for "Group1", then
        /// for each of them the level-2 items looked up by that item's name.
        /// </summary>
        private void LoadApplicationSearchSubmenu(NavigationFrameViewModel navigationFrame)
        {
            var rootMenuItem = navigationFrame.ViewModels.First(x => x.ViewModel is PictureSearchViewModel);
            var subMenuLevel1 = _searchController.GetLevel1Elements("Group1");
            navigationFrame.AddSubElementsToNavigationFrameModel(subMenuLevel1, rootMenuItem);

            foreach (var navMenuItem in rootMenuItem.SubElements)
            {
                var subMenuLevel2 = _searchController.GetLevel2Elements("Group1", navMenuItem.Name);
                navigationFrame.AddSubElementsToNavigationFrameModel(subMenuLevel2, navMenuItem);
            }
        }

        private void LoadFamilySearchSubmenu(NavigationFrameViewModel navigationFrame)
        {
            // Last picks the second picture-search entry added, the family search, and fills it
            // the same way from "Group2".
            var rootMenuItem = navigationFrame.ViewModels.Last(x => x.ViewModel is PictureSearchViewModel);
            var subMenuLevel1 = _searchController.GetLevel1Elements("Group2");
            navigationFrame.AddSubElementsToNavigationFrameModel(subMenuLevel1, rootMenuItem);

            foreach (var navMenuItem in rootMenuItem.SubElements)
            {
                var subMenuLevel2 = _searchController.GetLevel2Elements("Group2", navMenuItem.Name);
                navigationFrame.AddSubElementsToNavigationFrameModel(subMenuLevel2, navMenuItem);
            }
        }

        private void OpenManufacturerWebsite()
        {
            // Exceptions from launching the process are caught and discarded, so the command
            // finishes silently when the link cannot be opened.
            try
            {
                Process.Start(new ProcessStartInfo(CatalogueResource.ManufacturerUrl));
            }
            catch
            { }
        }

        /// <summary>
        /// Matches the Window.Closing handler signature; it never sets e.Cancel, so closing always
        /// goes ahead.
        /// </summary>
        public void OnWindowClosing(object sender, CancelEventArgs e)
        {
            _dataSheetRepository.DeleteTempPdfFiles();
        }
    }
}
