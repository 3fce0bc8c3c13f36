/*
 * Turns a list of group elements into picture tiles for one search tab. For each element it loads
 * an image, with a fallback to the first article's picture, and finds the submenu entry with the
 * same name. Clicking a tile either drills one level deeper, reloading the tiles and writing
 * navigation history, or at a leaf opens the article page through the shared navigation frame.
 * MainGroup decides whether the leaf's parent name is passed as application or as family.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Dial.PlugInComponents.Model;
using PremiumPlugInTemplate.Controller;
using PremiumPlugInTemplate.Model;
using PremiumPlugInTemplate.Repository;
using System.Collections.Generic;
using System.Linq;

namespace PremiumPlugInTemplate.ViewModel
{
    /// <summary>
    /// The Prtoducts Search View of the Plugin.
    /// </summary>
    internal class PictureSearchViewModel : ViewModelBase
    {
        #region Constructor
        public PictureSearchViewModel(SearchController searchController, PictureRepository pictureRepository, NavigationFrameViewModel navigationFrameViewModel)
        {
            _searchController = searchController;
            _pictureRepository = pictureRepository;
            _navigationFrameViewModel = navigationFrameViewModel;
        }
        #endregion

        #region private vars
        private readonly SearchController _searchController;
        private readonly PictureRepository _pictureRepository;
        private readonly NavigationFrameViewModel _navigationFrameViewModel;
        private List<PictureSearchResultListItem> _result; 
        #endregion

        #region public properties

        /// <summary>
        /// Set to "Group1" or "Group2" after creation; leaf clicks compare against these exact
        /// strings.
        /// </summary>
        public string MainGroup { get; set; }

        /// <summary>
        /// Result of the picture search.
        /// </summary>
        public List<PictureSearchResultListItem> Result
        {
            get { return _result; }
            set
            {
                _result = value;
                RaisePropertyChanged(() => Result);
            }
        }

        public string Application { get; set; }

        public string Family { get; set; }

        #endregion

        #region public methods

        public void LoadResult(List<GroupElement> result, NavigationFrameModel navigationFrameModel)
        {
            // Null or empty input leaves the previous Result in place.
            if (result == null || !result.Any()) return;
            List<PictureSearchResultListItem> list = new List<PictureSearchResultListItem>();
            foreach (var groupElement in result)
            {
                var pictureId = groupElement.Picture;
                // A picture id of 0 falls back to the first article's picture; such an element
                // must be used in at least one article.
                if (pictureId == 0)
                    pictureId = groupElement.UsedInArticles.First().Picture;
                // For a submenu entry, its parent's submenu is recolored to mark this entry as
                // selected.
                if (navigationFrameModel.Parent != null)
                {
                    _navigationFrameViewModel.SetColors(navigationFrameModel.Parent.SubElements, navigationFrameModel);
                }
                    ImageSource imageSource = _pictureRepository.LoadPicture(pictureId);
                // The entry must already hold a submenu item named exactly like the element; First
                // throws otherwise. This ties the tiles to items built by
                // AddSubElementsToNavigationFrameModel.
                var navigationFrameItem = navigationFrameModel.SubElements.First(x => x.Name.Equals(groupElement.Name));
                var resultListItem = new PictureSearchResultListItem(groupElement.Name, imageSource, new RelayCommand(x =>
                {
                    // An entry with children is expanded in place: this same view model reloads
                    // with the children's elements, and the step is recorded so Back can return.
                    if (navigationFrameItem.SubElements.Any())
                    {
                        LoadResult(navigationFrameItem.GroupElements.ToList(), navigationFrameItem);
                        _navigationFrameViewModel.AddToHistory(navigationFrameItem);
                    }

                    else
                    {
                        // Application or Family receives the name of the entry whose tiles are
                        // showing, not the clicked element's name; the other one is cleared. Any
                        // other MainGroup value keeps the values from earlier clicks.
                        if (MainGroup == "Group1")
                        {
                            Application = navigationFrameModel.Name;
                            Family = string.Empty;
                        }
                        else if (MainGroup == "Group2")
                        {
                            Application = string.Empty;
                            Family = navigationFrameModel.Name;
                        }
                        _navigationFrameViewModel.LoadArticlePageViewModel(groupElement, Application, Family);
                    }
                    _navigationFrameViewModel.BackButtonVisibility = Visibility.Visible;
                }));
                list.Add(resultListItem);
            }
            // Assigning through the property raises PropertyChanged, so the bound tile list is
            // redrawn once with all items.
            Result = list;
        }

        #endregion
    }
}
