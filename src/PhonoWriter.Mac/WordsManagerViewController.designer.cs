// WARNING

// This file has been generated automatically by Visual Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
using Foundation;
using System.CodeDom.Compiler;

namespace Jalmebex.PhonoWriter.Mac
{
	partial class WordsManagerViewController
	{
		[Outlet]
		AppKit.NSButton AddEditButton { get; set; }

		[Outlet]
		Jalmebex.PhonoWriter.Mac.WordsAlternativeTableView AlternateWordTV { get; set; }

		[Outlet]
		AppKit.NSButton AlternativeAddBtn { get; set; }

		[Outlet]
		AppKit.NSButton AlternativeRemoveBtn { get; set; }

		[Outlet]
		AppKit.NSButton ChangePictureButton { get; set; }

		[Outlet]
		AppKit.NSTextView DefinitionTextView { get; set; }

		[Outlet]
		AppKit.NSComboBox DictionariesComboBox { get; set; }

		[Outlet]
		Jalmebex.PhonoWriter.Mac.WordImageView ImageView { get; set; }

		[Outlet]
		AppKit.NSButton RemoveButton { get; set; }

		[Outlet]
		AppKit.NSButton SearchPictureButton { get; set; }

		[Outlet]
		AppKit.NSTextField SearchTextField { get; set; }

		[Outlet]
		Jalmebex.PhonoWriter.Mac.WordsTableView WordsTV { get; set; }

		[Action ("AddEditButton_Clicked:")]
		partial void AddEditButton_Clicked (Foundation.NSObject sender);

		[Action ("AlternativeAdd_Clicked:")]
		partial void AlternativeAdd_Clicked (Foundation.NSObject sender);

		[Action ("AlternativeRemove_Clicked:")]
		partial void AlternativeRemove_Clicked (Foundation.NSObject sender);

		[Action ("ChangePictureButton_Clicked:")]
		partial void ChangePictureButton_Clicked (Foundation.NSObject sender);

		[Action ("RemoveButton_Clicked:")]
		partial void RemoveButton_Clicked (Foundation.NSObject sender);

		[Action ("SearchPictureButton_Clicked:")]
		partial void SearchPictureButton_Clicked (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (AddEditButton != null) {
				AddEditButton.Dispose ();
				AddEditButton = null;
			}

			if (AlternateWordTV != null) {
				AlternateWordTV.Dispose ();
				AlternateWordTV = null;
			}

			if (AlternativeAddBtn != null) {
				AlternativeAddBtn.Dispose ();
				AlternativeAddBtn = null;
			}

			if (AlternativeRemoveBtn != null) {
				AlternativeRemoveBtn.Dispose ();
				AlternativeRemoveBtn = null;
			}

			if (ChangePictureButton != null) {
				ChangePictureButton.Dispose ();
				ChangePictureButton = null;
			}

			if (DefinitionTextView != null) {
				DefinitionTextView.Dispose ();
				DefinitionTextView = null;
			}

			if (DictionariesComboBox != null) {
				DictionariesComboBox.Dispose ();
				DictionariesComboBox = null;
			}

			if (ImageView != null) {
				ImageView.Dispose ();
				ImageView = null;
			}

			if (RemoveButton != null) {
				RemoveButton.Dispose ();
				RemoveButton = null;
			}

			if (SearchTextField != null) {
				SearchTextField.Dispose ();
				SearchTextField = null;
			}

			if (WordsTV != null) {
				WordsTV.Dispose ();
				WordsTV = null;
			}

			if (SearchPictureButton != null) {
				SearchPictureButton.Dispose ();
				SearchPictureButton = null;
			}
		}
	}
}
