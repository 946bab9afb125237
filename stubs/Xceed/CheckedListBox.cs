// Replacement of the Xceed SmartUI checked list (Xceed.SmartUI.Controls.CheckedListBox) on a WinForms CheckedListBox.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.CheckedListBox
{
  /// <summary>List of CheckedListBoxItems; a click on an item toggles its check box.</summary>
  public class SmartCheckedListBox : System.Windows.Forms.CheckedListBox
  {
    bool syncing;

    public SmartCheckedListBox(IContainer container)
    {
      if (container != null)
        container.Add(this);
      CheckOnClick = true;
      IntegralHeight = false;
      Items = new SmartItemCollection(this, text => new CheckedListBoxItem(text),
        item => base.Items.Add(item, ((CheckedListBoxItem)item).Checked), base.Items.Clear);
      ItemCheck += (sender, e) => Sync(() => ((CheckedListBoxItem)base.Items[e.Index]).Checked = e.NewValue == CheckState.Checked);
    }

    public new SmartItemCollection Items { get; }

    /// <summary>Shows the item's Checked state.</summary>
    internal void ShowChecked(CheckedListBoxItem item)
    {
      int index = base.Items.IndexOf(item);
      if (index >= 0)
        Sync(() => SetItemChecked(index, item.Checked));
    }

    /// <summary>Keeps list and items from updating each other in a loop.</summary>
    void Sync(MethodInvoker action)
    {
      if (syncing)
        return;
      syncing = true;
      try
      {
        action();
      }
      finally
      {
        syncing = false;
      }
    }
  }

  public class CheckedListBoxItem : SmartItem
  {
    bool isChecked;

    public CheckedListBoxItem()
    {
    }

    public CheckedListBoxItem(string text)
    {
      Text = text;
    }

    public string Key { get; set; }

    /// <summary>Raised with the item as sender, after Checked has changed.</summary>
    public event EventHandler CheckedChanged;

    public bool Checked
    {
      get { return isChecked; }
      set
      {
        if (isChecked == value)
          return;
        isChecked = value;
        Changed();
        if (CheckedChanged != null)
          CheckedChanged(this, EventArgs.Empty);
      }
    }

    internal override void Apply()
    {
      if (Host != null)
        ((SmartCheckedListBox)Host).ShowChecked(this);
    }
  }
}
