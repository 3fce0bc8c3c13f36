/*
 * Turns database files into WPF ImageSource objects for display. LoadPicture fetches a file by id
 * through the shared DatabaseAccess, decodes it with one ImageSourceConverter and caches the
 * result per id, while GetLdc fetches light distribution bytes for an id and size and decodes them
 * uncached through GetImageSourceFromFile. Each method logs exceptions and returns null instead of
 * throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Media;
using Dial.Infrastructure.Logging;
using PremiumPlugInTemplate.Controller;
using Structure;
using PremiumPlugInTemplate.Resources;
using File = Structure.File;

namespace PremiumPlugInTemplate.Repository
{
    internal class PictureRepository
    {
        private readonly DatabaseAccess _databaseAccess;
        private readonly ILogger _logger;
        private readonly ImageSourceConverter _converter;
        /// <summary>
        /// Cache of decoded pictures keyed by file id; concurrent so lookups from several threads
        /// do not corrupt it.
        /// </summary>
        private ConcurrentDictionary<int, ImageSource> _cachedPictures = new ConcurrentDictionary<int, ImageSource>();

        /// <summary>
        /// Created empty in the constructor; nothing in this class writes to this or GroupPictures.
        /// </summary>
        public ConcurrentDictionary<int, ImageSource> ArticlePictures { get; }

        public ConcurrentDictionary<int, ImageSource> GroupPictures { get; }

        public PictureRepository(DatabaseAccess databaseAccess, LoggingController loggingController)
        {
            _databaseAccess = databaseAccess;
            _logger = loggingController.Factory.CreateForType<PictureRepository>();
            _converter = new ImageSourceConverter();
            ArticlePictures = new ConcurrentDictionary<int, ImageSource>();
            GroupPictures = new ConcurrentDictionary<int, ImageSource>();

            InvokePicturesLoaded();
        }

        public event Action PicturesLoaded;

        /// <summary>
        /// The null-conditional call avoids an exception when no handler is attached.
        /// </summary>
        private void InvokePicturesLoaded() => PicturesLoaded?.Invoke();

        /// <summary>
        /// Loads the picture with the given id, from the cache if it was loaded before.
        /// </summary>
        /// <param name="pictureId">The file id of the picture.</param>
        public ImageSource LoadPicture(int pictureId)
        {
            // Ids of zero or below skip the database and return null.
            if (pictureId > 0)
            {
                if (_cachedPictures.ContainsKey(pictureId))
                    return _cachedPictures[pictureId];

                try
                {
                    File file = _databaseAccess.Dba.GetFile(pictureId, true, false);

                    if (file != null)
                    {
                        ImageSource picture = (ImageSource) _converter.ConvertFrom(file.BinaryContent);

                        if (picture != null)
                        {
                            // Only successful decodes are cached, so a failed id is retried on the
                            // next call; if two threads race, TryAdd keeps the first picture and
                            // both callers still get a valid image.
                            _cachedPictures.TryAdd(pictureId, picture);
                            return picture;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error($"LoadPicture: {ex.Message}");
                }
            }

            return null;
        }

        public ImageSource GetLdc(int id, int size)
        {
            if (id > 0)
            {
                try
                {
                    // Results are not cached, so each call goes to the database again for that id
                    // and size.
                    var file = _databaseAccess.GetLightDist(id, size);

                    if (file != null)
                    {
                        return GetImageSourceFromFile(file);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error($"GetLdc: {ex.Message}");
                }
            }
          
            return null;
        }

        public ImageSource GetImageSourceFromFile(byte[] file)
        {
            try
            {
                if (file != null)
                {
                    // A null array, undecodable bytes or a null conversion all yield null; only
                    // exceptions are logged.
                    var picture = (ImageSource) _converter.ConvertFrom(file);

                    if (picture != null)
                    {
                        return picture;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"GetImageSourceFromFile: {ex.Message}");
            }
            
            return null;
        }
    }
}
