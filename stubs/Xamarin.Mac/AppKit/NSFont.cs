// Stand-in of Xamarin.Mac's fonts: a font is a family, a size and its bold and italic traits.
using System;
using System.Linq;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public class NSFont : NSObject
    {
        private const string DEFAULT = "Helvetica";

        internal readonly string Family;
        internal readonly NSFontSymbolicTraits Traits;

        internal NSFont(string family, nfloat size, NSFontSymbolicTraits traits)
        {
            Family = family;
            PointSize = size;
            Traits = traits;
        }

        public static nfloat SystemFontSize => 13;

        public nfloat PointSize { get; }

        public string FontName => Family + (Traits == 0 ? "" : "-" + (Traits.HasFlag(NSFontSymbolicTraits.BoldTrait) ? "Bold" : "") + (Traits.HasFlag(NSFontSymbolicTraits.ItalicTrait) ? "Italic" : ""));

        public NSFontDescriptor FontDescriptor => new NSFontDescriptor { SymbolicTraits = Traits };

        /// <summary>
        /// The font of a PostScript-like name: family, then -Bold, -Italic or -BoldItalic.
        /// </summary>
        public static NSFont FromFontName(string fontName, nfloat fontSize)
        {
            var parts = (fontName ?? DEFAULT).Split('-');
            var style = parts.Length > 1 ? parts[1] : "";
            return new NSFont(parts[0], fontSize, (style.Contains("Bold") ? NSFontSymbolicTraits.BoldTrait : 0) | (style.Contains("Italic") ? NSFontSymbolicTraits.ItalicTrait : 0));
        }

        public static NSFont UserFontOfSize(nfloat fontSize) => new NSFont(DEFAULT, fontSize, 0);

        public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont(DEFAULT, fontSize, 0);

        public override string ToString() => $"{FontName} {PointSize}";
    }

    public class NSFontDescriptor : NSObject
    {
        public NSFontSymbolicTraits SymbolicTraits { get; internal set; }
    }

    public class NSFontManager : NSObject
    {
        public static NSFontManager SharedFontManager { get; } = new NSFontManager();

        public NSFont SelectedFont { get; set; } = NSFont.UserFontOfSize(NSFont.SystemFontSize);

        public void SetSelectedFont(NSFont font, bool isMultiple) => SelectedFont = font;

        public NSFont ConvertFont(NSFont font, NSFontTraitMask trait)
        {
            var traits = font.Traits;
            if (trait.HasFlag(NSFontTraitMask.Bold)) traits |= NSFontSymbolicTraits.BoldTrait;
            if (trait.HasFlag(NSFontTraitMask.Unbold)) traits &= ~NSFontSymbolicTraits.BoldTrait;
            if (trait.HasFlag(NSFontTraitMask.Italic)) traits |= NSFontSymbolicTraits.ItalicTrait;
            if (trait.HasFlag(NSFontTraitMask.Unitalic)) traits &= ~NSFontSymbolicTraits.ItalicTrait;
            return new NSFont(font.Family, font.PointSize, traits);
        }

        [Export("orderFrontFontPanel:")]
        public void OrderFrontFontPanel(NSObject sender) => NSFontPanel.SharedFontPanel.OrderFront(sender);
    }

    /// <summary>
    /// The font panel: a window whose field "Font" takes "Family[-Bold|-Italic] size"; entering one selects
    /// that font and sends changeFont: up the key window's responder chain.
    /// </summary>
    public class NSFontPanel : NSPanel
    {
        private readonly NSTextField _field = new NSTextField { Editable = true, StubName = "Font" };

        public static NSFontPanel SharedFontPanel { get; } = new NSFontPanel();

        private NSFontPanel()
        {
            Title = "Fonts";
            ContentView = new NSView();
            ContentView.AddSubview(_field);
            _field.Activated += (sender, e) =>
            {
                var parts = _field.StringValue.Trim().Split(' ');
                var font = NSFont.FromFontName(string.Join(" ", parts.Take(parts.Length - 1)), nfloat.Parse(parts.Last()));
                NSFontManager.SharedFontManager.SelectedFont = font;
                NSApplication.SharedApplication.SendAction("changeFont:", null, NSFontManager.SharedFontManager);
            };
        }

        public void SetPanelFont(NSFont font, bool isMultiple) => _field.StringValue = font.ToString();
    }
}
