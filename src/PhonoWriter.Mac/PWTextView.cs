/*
 * A text view that reports every key press through OnKeyDown and then skips default handling for
 * key codes in a blocked set. It can also apply one font to all existing text, and undo goes
 * through the view's undo manager.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalmebex.PhonoWriter.Mac
{
  [Register("PWTextView")]
  public partial class PWTextView : NSTextView
  {
    private HashSet<int> BlockedKeys = new HashSet<int>();
    public event EventHandler<NSKey> OnKeyDown;

    public PWTextView(IntPtr handle)
      : base(handle)
    {
      AllowsUndo = true;
    }

    public void BlockKeys(List<int> keys)
    {
      // The HashSet ignores duplicates, and a null list throws.
      keys.ForEach(e => BlockedKeys.Add(e));
    }

    [Export("changeFont:")]
    public void ChangeFont(NSFontManager sender)
    {
      SetGlobalFont(NSFontManager.SharedFontManager.SelectedFont);
    }

    public void SetGlobalFont(NSFont font)
    {
      Font = font;
      // Applying SetFont over the range from 0 to the storage length restyles all existing text;
      // an empty document gives a zero-length range.
      SetFont(font, new NSRange(0, TextStorage.Length));
    }

    public void Undo()
    {
      GetUndoManager(this).Undo();
    }

    public override void KeyDown(NSEvent theEvent)
    {
      // Subscribers are told about blocked keys too, so a handler can react to a key that the view
      // then swallows instead of inserting.
      bool blocked = BlockedKeys.Contains((int)theEvent.KeyCode);

      if (OnKeyDown != null) OnKeyDown(this, (NSKey)theEvent.KeyCode);
      if (blocked) return;

      base.KeyDown(theEvent);
    }

    public void UnblockKeys(List<int> keys)
    {
      // Removing a key that is not blocked does nothing.
      keys.ForEach(e => BlockedKeys.Remove(e));
    }
  }
}
