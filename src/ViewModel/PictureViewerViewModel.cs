/*
 * Shows an article's main picture and up to three more as thumbnails, and swaps the large picture
 * when a thumbnail is clicked. LoadArticlePictures reads the main picture id and the optional
 * extra ids from the article through PictureRepository, then sets the thumbnails, their
 * visibilities and ArticlePicture. The four click commands hand the chosen thumbnail to
 * ShowPicture. Only ArticlePicture notifies on its own, so the thumbnails reach the view through
 * the single refresh at the end of loading.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using PremiumPlugInTemplate.Controller;
using PremiumPlugInTemplate.Repository;
using Dial.Infrastructure.Logging;
using Dial.PlugInComponents.Model;

namespace PremiumPlugInTemplate.ViewModel
{
    internal class PictureViewerViewModel : ViewModelBase
    {
        private PictureRepository _pictureRepository;
        private ILogger _logger;

        private ImageSource _articlePicture;
        public ImageSource ArticlePicture { get { return _articlePicture; } set { _articlePicture = value; RaisePropertyChanged(() => ArticlePicture); } }
        public Visibility Picture1Visibility { get; set; }
        public Visibility Picture2Visibility { get; set; }
        public Visibility Picture3Visibility { get; set; }
        public Visibility Picture4Visibility { get; set; }
        public ImageSource Picture1 { get; set; }
        public ImageSource Picture2 { get; set; }
        public ImageSource Picture3 { get; set; }
        public ImageSource Picture4 { get; set; }

        public ICommand Picture1ClickCommand { get; set; }
        public ICommand Picture2ClickCommand { get; set; }
        public ICommand Picture3ClickCommand { get; set; }
        public ICommand Picture4ClickCommand { get; set; }

        public PictureViewerViewModel(PictureRepository pictureRepository, LoggingController loggingController)
        {
            _pictureRepository = pictureRepository;
            _logger = loggingController.Factory.CreateForType<PictureViewerViewModel>();
            // Each lambda reads the property when it is clicked, not when it is built, so commands
            // made here show whatever LoadArticlePictures stored last.
            Picture1ClickCommand = new RelayCommand(x => ShowPicture(Picture1));
            Picture2ClickCommand = new RelayCommand(x => ShowPicture(Picture2));
            Picture3ClickCommand = new RelayCommand(x => ShowPicture(Picture3));
            Picture4ClickCommand = new RelayCommand(x => ShowPicture(Picture4));
        }

        public void LoadArticlePictures(Article article)
        {
            ArticlePicture = _pictureRepository.LoadPicture(article.Picture);
            // The first thumbnail holds the main picture, so once another thumbnail is shown,
            // clicking the first one brings the main picture back.
            Picture1 = ArticlePicture;
            // The previous article's thumbnails go, so an article with fewer pictures shows none of them.
            Picture2 = Picture3 = Picture4 = null;

            if (article.AdditionalInfos.ContainsKey("AdditionalPicture1"))
            {
                // The info value is turned into an int picture id; a value Convert.ToInt32 cannot
                // convert throws here, before the visibilities and the refresh are set.
                Picture2 = _pictureRepository.LoadPicture(Convert.ToInt32(article.AdditionalInfos["AdditionalPicture1"]));
            }
            // Collapsed rather than Hidden, so a missing thumbnail takes no layout space.
            Picture2Visibility = Picture2 != null ? Visibility.Visible : Visibility.Collapsed;

            if (article.AdditionalInfos.ContainsKey("AdditionalPicture2"))
            {
                Picture3 = _pictureRepository.LoadPicture(Convert.ToInt32(article.AdditionalInfos["AdditionalPicture2"]));
            }
            Picture3Visibility = Picture3 != null ? Visibility.Visible : Visibility.Collapsed;

            if (article.AdditionalInfos.ContainsKey("AdditionalPicture3"))
            {
                Picture4 = _pictureRepository.LoadPicture(Convert.ToInt32(article.AdditionalInfos["AdditionalPicture3"]));
            }
            Picture4Visibility = Picture4 != null ? Visibility.Visible : Visibility.Collapsed;
            // The thumbnails and their visibilities don't notify: an empty name tells the view that all have changed.
            RaisePropertyChanged(string.Empty);
        }

        private void ShowPicture(ImageSource picture)
        {
            // A null thumbnail is ignored and the current large picture stays in place.
            if (picture != null)
            {
                ArticlePicture = picture;
            }
        }
    }
}
