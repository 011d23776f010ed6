/*
 * Feeds a combo box from a list of strings kept by reference, so later changes to the caller's
 * list show in the counts, lookups and Items.
 */
using System;
using AppKit;
using System.Collections.Generic;
using Foundation;

namespace Jalmebex.PhonoWriter.Mac
{
  public class StringsComboBoxDataSource : NSComboBoxDataSource
  {
    private List<string> _listOfStrings;

    public List<string> Items
    {
      get
      {
        return _listOfStrings;
      }
    }

    public StringsComboBoxDataSource(List<string> listOfStrings)
    {
      _listOfStrings = listOfStrings;
    }

    public override nint IndexOfItem(NSComboBox comboBox, string value)
    {
      // Ordinal equality match; FindIndex returns -1 when the value is absent.
      return _listOfStrings.FindIndex((p) => { return p == value; });
    }

    public override nint ItemCount(NSComboBox comboBox)
    {
      return _listOfStrings.Count;
    }

    public override NSObject ObjectValueForItem(NSComboBox comboBox, nint index)
    {
      // A new NSString is made on each call, and an index outside the list throws.
      return new NSString(_listOfStrings[(int)index]);
    }

    public override string CompletedString(NSComboBox comboBox, string uncompletedString)
    {
      // Returns the first item that starts with the typed text, or null when none does; this
      // StartsWith overload compares using the current culture.
      return _listOfStrings.Find((p) => { return p.StartsWith(uncompletedString); });
    }
  }
}
