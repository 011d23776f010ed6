/*
 * A collection view item showing one image search result. Assigning Model writes the URL into the
 * box title and loads an NSImage from that URL into the image outlet. The View property exposes
 * the root view as a GoogleSearchItem. The constructors cover native, coder and nib creation, and
 * each calls an empty Initialize hook.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace Jalmebex.PhonoWriter.Mac
{
    [Register("GoogleSearchItemController")]
    public class GoogleSearchItemController : NSCollectionViewItem
    {
        private GoogleSearchModel model;

        public GoogleSearchModel Model
        {
            get => model;

            // Uses both outlets, so it works only once the item's view has loaded; MakeItem in the
            // data source supplies such an item.
            set {
                model = value;
                // Populate the UI with the model data
                backgroundBox.Title = value.imgUrl;
               
                // The picture is fetched from the URL at the moment the model is assigned.
                image.Image = new NSImage(new NSUrl(value.imgUrl));
                 
            }
        }

        [Outlet]
        AppKit.NSBox backgroundBox { get; set; }

        [Outlet]
        AppKit.NSImageView image { get; set; }

        public GoogleSearchItemController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public GoogleSearchItemController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        /// <summary>
        /// Loads the interface from the nib named GoogleSearchItem in the main bundle.
        /// </summary>
        public GoogleSearchItemController () : base ("GoogleSearchItem", NSBundle.MainBundle)
        {
            Initialize ();
        }

        public GoogleSearchItemController (string nibName, NSBundle nibBundle) : base (nibName, nibBundle)
        {
            Initialize ();
        }

        void Initialize ()
        {
        }

        /// <summary>
        /// Casts the root view, which throws if the nib's top view is not a GoogleSearchItem.
        /// </summary>
        new public GoogleSearchItem View {
            get { return (GoogleSearchItem) base.View; }
        }

        /// <summary>
        /// Passes selection straight through to the base item and adds no visual change.
        /// </summary>
        public override bool Selected {
            get {
                return base.Selected;
            }
            set {
                base.Selected = value;
            }
        }

        void ReleaseDesignerOutlets ()
        {
            if (backgroundBox != null) {
                backgroundBox.Dispose ();
                backgroundBox = null;
            }

            if (image != null) {
                image.Dispose ();
                image = null;
            }
        }
    }
}
