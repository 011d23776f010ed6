/*
 * Shows the image attached to a Word in an image view. Setting Word clears the current image. If
 * the word has an image record, the file is loaded from the custom images folder when the record
 * is marked updated, or from the default images folder otherwise.
 */
using System.IO;
using System;
using AppKit;

using Foundation;

using Jalmebex.PhonoWriter.Core.Database.Models;
using Jalmebex.PhonoWriter.Shared;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("WordImageView")]
    public partial class WordImageView : NSImageView
    {
        #region Variables

        private Word _word;

        #endregion Variables

        #region Properties

        public Word Word
        {
            get
            {
                return _word;
            }
            set
            {
                SetWord(value);
            }
        }

        #endregion Properties

        #region Constructors

        public WordImageView(IntPtr handle) : base(handle)
        {
        }

        #endregion Constructors

        #region Private Methods

        private void SetWord(Word word)
        {
            _word = word;

            Image = null;

            if (_word != null)
            {
                var image = _word.GetImage();

                if (image != null)
                {
                    var fileName = string.Empty;

                    if (image.IsUpdated == true)
                        fileName = Path.Combine(App.Current.Constants.IMAGES_CUSTOM_PATH, image.FileName);
                    else
                        fileName = Path.Combine(App.Current.Constants.IMAGES_PATH, image.FileName);

                    // A missing file leaves the view empty, just as a null word or a word without
                    // an image does.
                    if (File.Exists(fileName) == true)
                        Image = new NSImage(fileName);
                }
            }
        }

        #endregion Private Methods
    }
}
