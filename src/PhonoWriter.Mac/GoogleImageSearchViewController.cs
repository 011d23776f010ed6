/*
 * Runs a modal picker that shows the model's image URLs in a grid of 150-point cells.
 * ImageCollectionDataSource holds the URL list and builds one GoogleSearchItemController per URL.
 * ImageCollectionDelegate turns a selection into an ImagePicked index. The controller maps that
 * index back to a URL, downloads the file into the custom images folder and stores an Image
 * record. It then points the model's selected word at that record, raises PictureUpdated and
 * closes the window. Closing ends the modal session through ViewWillDisappear.
 */
using System;

using Foundation;
using AppKit;
using System.Net;
using System.Linq;
using System.Collections.Generic;
using Jalmebex.PhonoWriter.Core.Database.Models;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("GoogleImageSearchViewController")]
    public class GoogleImageSearchViewController : NSViewController
    {
        
        /// <summary>
        /// Invoked without a null check after a successful save, so a handler must be attached
        /// before the user can pick an image.
        /// </summary>
        public event EventHandler<Word> PictureUpdated;

        private ImageCollectionDelegate _delegate = new ImageCollectionDelegate();
        private ImageCollectionDataSource _dataSource = new ImageCollectionDataSource();

        private GoogleImageSearchModel model;

        public GoogleImageSearchModel Model
        {
            get => model;
            // Assign this only after the view has loaded, because the reload uses the
            // ImageListCollection outlet.
            set
            {
                model = value;
                // URLs are appended to the data source list rather than replacing it, so assigning
                // a second model shows both sets.
                _dataSource.ImageUrls.AddRange(value.PicturesUrls);
                ImageListCollection.ReloadData();
            }

        }

        /// <summary>
        /// Resolved from the application delegate on every access; nothing is cached.
        /// </summary>
        private App App {
            get {
                return ((AppDelegate)NSApplication.SharedApplication.Delegate).App;
            }
        }

        [Outlet]
        AppKit.NSCollectionView ImageListCollection { get; set; }

        public GoogleImageSearchViewController (IntPtr handle) : base (handle)
        {
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            // Ends the modal session, so whichever caller ran this window modally regains control
            // whether the window closed after a save or otherwise.
            NSApplication.SharedApplication.StopModal();
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // Raising the window to pop-up menu level keeps the picker above ordinary application
            // windows.
            View.Window.Level = NSWindowLevel.PopUpMenu;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();



            // The identifier must equal the one passed to MakeItem in
            // ImageCollectionDataSource.GetItem, or no item can be created.
            ImageListCollection.RegisterClassForItem(typeof(GoogleSearchItemController), "GoogleSearchCell");

            // Fixed 150 by 150 cells with no insets or spacing, so the grid packs as many columns
            // as the width allows.
            NSCollectionViewFlowLayout flowLayout = new NSCollectionViewFlowLayout
            {
                ItemSize = new CoreGraphics.CGSize(150, 150),
                SectionInset = new NSEdgeInsets(0, 0, 0, 0),
                MinimumInteritemSpacing = 0,
                MinimumLineSpacing = 0
            };

            ImageListCollection.CollectionViewLayout = flowLayout;

            ImageListCollection.Delegate = _delegate;
            ImageListCollection.DataSource = _dataSource;

            ImageListCollection.ReloadData();

            // With a single selection and no multiple selection allowed, ItemsSelected normally
            // receives one index path.
            ImageListCollection.Selectable = true;
            ImageListCollection.AllowsEmptySelection = true;
            ImageListCollection.AllowsMultipleSelection = false;

            _delegate.ImagePicked += _delegate_ImagePicked;
        }

        void _delegate_ImagePicked(object sender, ImagePicked e)
        {
            // The index refers to the same list the data source displays, so item n maps to
            // ImageUrls[n].
            var url = _dataSource.ImageUrls.ElementAt(e.ImageIndex);
            SaveWebImageForWord(url, Model.SelectedWord);
        }

        private void SaveWebImageForWord(string imageUrl, Word word) {

            using (WebClient webClient = new WebClient()) {

                Image image = new Image();
                image.IsUpdated = true;
                // The timestamp has one-second resolution, so two images saved within the same
                // second get the same file name.
                image.FileName = DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";

                var fileName = System.IO.Path.Combine(this.App.Constants.IMAGES_CUSTOM_PATH, image.FileName);
                try {
                    webClient.DownloadFile(imageUrl, fileName);
                } catch (WebException) {
                    // A failed download returns before any record is created or the word is
                    // changed, and the window stays open for another pick.
                    return;
                }
                // The id returned by Create is what links the word to the new image.
                image.Id = App.DatabaseController.ImagesController.Create(image);

                word.Image = image.Id;
                // Persists the word through the current language after its image id changes.
                this.App.LanguagessManager.CurrentLanguage.Update(word);

                PictureUpdated.Invoke(this, word);
            }

            // Reached only after a successful save. Closing triggers ViewWillDisappear, which
            // stops the modal session.
            View.Window.Close();
        }

        void ReleaseDesignerOutlets ()
        {
            if (ImageListCollection != null) {
                ImageListCollection.Dispose ();
                ImageListCollection = null;
            }
        }
    }

    /// <summary>
    /// Carries the zero-based index of the selected grid item.
    /// </summary>
    internal class ImagePicked : EventArgs
    {
        public int ImageIndex { get; set; }
        public ImagePicked(int imageIndex){
            ImageIndex = imageIndex;
        }
    }

    // Represent the delegate of the Collection view.
    internal class ImageCollectionDelegate : NSCollectionViewDelegate
    {

        public event EventHandler<ImagePicked> ImagePicked;

        public ImageCollectionDelegate()
        {
        }

        protected ImageCollectionDelegate(NSObjectFlag t) : base(t)
        {
        }

        protected internal ImageCollectionDelegate(IntPtr handle) : base(handle)
        {
        }

        [Export("collectionView:didSelectItemsAtIndexPaths:")]
        public override void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
        {
            // Only the first selected index path is used; its Item is the position in the section.
            var item = indexPaths.ToArray<NSIndexPath>().First().Item;
            // Called without a null check, so the view controller must subscribe before the user
            // selects an item.
            this.ImagePicked(this, new ImagePicked((int)item));
        }
    }

    // Represent the datasource of the collection view
    internal class ImageCollectionDataSource : NSCollectionViewDataSource
    {
        public List<string> ImageUrls { get; set; } = new List<string>();

        public ImageCollectionDataSource()
        {

        }

        /// <summary>
        /// Any failure while building or filling the item is written to the console, and an empty
        /// item is returned so the grid still draws.
        /// </summary>
        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
			try {
                GoogleSearchItemController item = collectionView.MakeItem("GoogleSearchCell", indexPath) as GoogleSearchItemController;

                // Setting the model is what loads the picture for this cell.
                item.Model = new GoogleSearchModel(){imgUrl = ImageUrls.ElementAt((int)indexPath.Item)};

                return item;
            } catch (Exception e) {
				Console.WriteLine(e);
                return new NSCollectionViewItem();
            }
            
        }

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            // One section whose item count equals the number of URLs.
            return ImageUrls.Count();
        }


    }

}
