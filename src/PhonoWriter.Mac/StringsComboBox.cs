/*
 * A read-only combo box whose items come from a StringsComboBoxDataSource. Select picks an item by
 * its text, and SelectedValue turns the selected index back into text.
 */
using System;
using AppKit;
using Foundation;

namespace Jalmebex.PhonoWriter.Mac
{
  [Register("StringsComboBox")]
  public partial class StringsComboBox : NSComboBox
  {
    public StringsComboBox (IntPtr handle) : base (handle)
    {
      UsesDataSource = true;
      Editable = false;
    }

    public void Select(string value)
    {
      // The cast throws if DataSource is of another type.
      StringsComboBoxDataSource source = (StringsComboBoxDataSource)DataSource;
      if (source.Items.Contains(value))
      {
        SelectItem(source.Items.IndexOf(value));
      }
      else
      {
        // A value not in the list falls back to the first item.
        SelectItem(0);
      }
    }

    public string SelectedValue
    {
      get
      {
        // Returns an empty string when there is no source or nothing is selected, which is index
        // -1.
        if (DataSource == null || SelectedIndex < 0) return "";
        return (DataSource as StringsComboBoxDataSource).Items[(int)SelectedIndex];
      }
    }

    void ReleaseDesignerOutlets ()
    {
    }
  }
}
