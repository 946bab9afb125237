// Replacement of the Xceed SmartUI toolbar (Xceed.SmartUI.Controls.ToolBar) on a WinForms ToolStrip.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Xceed.SmartUI;

namespace Xceed.SmartUI.Controls.ToolBar
{
  /// <summary>Toolbar docked at the top; items show the images of ItemsImageList.</summary>
  public class SmartToolBar : ToolStrip, ISupportInitialize
  {
    public SmartToolBar(IContainer container)
    {
      if (container != null)
        container.Add(this);
      GripStyle = ToolStripGripStyle.Hidden;
      Items = new SmartItemCollection(this, text => new LabelTool(text));
    }

    public new SmartItemCollection Items { get; }
    public Xceed.SmartUI.UIStyle.UIStyle UIStyle { get; set; }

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

  public class Tool : SmartItem
  {
    public Tool(int imageIndex) : this(null, imageIndex)
    {
    }

    public Tool(string text) : this(text, -1)
    {
    }

    public Tool(string text, int imageIndex)
    {
      Part = new ToolStripButton();
      Part.Click += (sender, e) => DoClick();
      Text = text;
      ImageIndex = imageIndex;
    }

    public int TextWidth { get; set; }
  }

  public class SeparatorTool : SmartItem
  {
    public SeparatorTool()
    {
      Part = new ToolStripSeparator();
    }
  }

  public class LabelTool : SmartItem
  {
    public LabelTool(string text)
    {
      Part = new ToolStripLabel();
      Text = text;
    }
  }

  /// <summary>A caption followed by a drop-down list of ComboBoxItems.</summary>
  public class ComboBoxTool : SmartItem
  {
    readonly ToolStripComboBox combo = new ToolStripComboBox();
    ComboBoxItem selected;
    string lastSelected;

    public ComboBoxTool(string text)
    {
      Part = new ToolStripLabel();
      combo.DropDownStyle = ComboBoxStyle.DropDownList;
      combo.Width = 180;
      combo.DropDown += (sender, e) => OpeningDropDown?.Invoke(this, EventArgs.Empty);
      combo.SelectedIndexChanged += (sender, e) => selected = combo.SelectedItem as ComboBoxItem;
      Items = new SmartItemCollection(null, s => new ComboBoxItem(s), ItemAdded, ItemsCleared);
      Text = text;
    }

    /// <summary>Raised before the list opens, so the handler can refill Items.</summary>
    public event EventHandler OpeningDropDown;

    public SmartItemCollection Items { get; }
    public bool FitWidthToLayout { get; set; }
    public bool UseMnemonic { get; set; }

    public int MaxDropDownItems
    {
      get { return combo.MaxDropDownItems; }
      set { combo.MaxDropDownItems = value; }
    }

    public ComboBoxItem SelectedItem
    {
      get { return selected; }
      set
      {
        selected = value;
        Run(() => combo.SelectedItem = value);
      }
    }

    internal override ToolStripItem[] Parts
    {
      get { return new ToolStripItem[] { Part, combo }; }
    }

    internal override void Apply()
    {
      base.Apply();
      combo.Enabled = Enabled;
      combo.Visible = Visible;
    }

    void ItemAdded(SmartItem item)
    {
      ComboBoxItem comboItem = (ComboBoxItem)item;
      comboItem.owner = this;
      comboItem.Host = Host;
      combo.Items.Add(comboItem);
      // A refill keeps the item chosen before it, found by its text.
      if (selected == null && comboItem.Text == lastSelected)
        SelectedItem = comboItem;
    }

    void ItemsCleared()
    {
      if (selected != null)
        lastSelected = selected.Text;
      selected = null;
      combo.Items.Clear();
    }
  }

  public class ComboBoxItem : SmartItem
  {
    internal ComboBoxTool owner;

    public ComboBoxItem(string text)
    {
      Text = text;
    }

    /// <summary>Makes this the combo's SelectedItem.</summary>
    public override void Select()
    {
      if (owner != null)
        owner.SelectedItem = this;
    }

    public override void DoClick()
    {
      Select();
      base.DoClick();
    }
  }
}
