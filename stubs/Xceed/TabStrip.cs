// Replacement of the Xceed SmartUI tab strip (Xceed.SmartUI.Controls.TabStrip) on a WinForms ToolStrip.
using System.ComponentModel;
using System.Windows.Forms;
using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.TabStrip
{
  /// <summary>A row of tabs without pages; the program swaps its panels itself.</summary>
  public class SmartTabStrip : ToolStrip, ISupportInitialize
  {
    public SmartTabStrip(IContainer container)
    {
      if (container != null)
        container.Add(this);
      GripStyle = ToolStripGripStyle.Hidden;
      Items = new SmartItemCollection(this, text => new Tab(text, -1));
    }

    public new SmartItemCollection Items { get; }

    public ImageList ItemsImageList
    {
      get { return ImageList; }
      set { ImageList = value; PerformLayout(); }
    }

    void ISupportInitialize.BeginInit()
    {
    }

    void ISupportInitialize.EndInit()
    {
    }
  }

  public class Tab : SmartItem
  {
    public Tab(string text, int imageIndex)
    {
      Part = new ToolStripButton();
      Part.Click += (sender, e) => DoClick();
      Text = text;
      ImageIndex = imageIndex;
    }

    /// <summary>Highlights this tab; does not raise Click.</summary>
    public override void Select()
    {
      Run(() =>
      {
        if (Part.Owner != null)
          foreach (ToolStripItem item in Part.Owner.Items)
            if (item is ToolStripButton)
              ((ToolStripButton)item).Checked = item == Part;
      });
    }
  }
}
