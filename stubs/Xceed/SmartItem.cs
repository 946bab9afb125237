// Replacement of the Xceed SmartUI core (items, item collection, click event, UI styles) on WinForms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Xceed.SmartUI
{
  public delegate void SmartItemClickEventHandler(object sender, SmartItemClickEventArgs e);

  public class SmartItemClickEventArgs : EventArgs
  {
  }

  /// <summary>
  /// An item of a toolbar, tab strip or list. Every property is stored here (Visible is read back
  /// as set) and then shown at once, on the UI thread of the control that holds the item.
  /// </summary>
  public class SmartItem
  {
    string text;
    bool visible = true;
    bool enabled = true;
    int imageIndex = -1;
    string toolTipText;

    /// <summary>The control showing the item, once added.</summary>
    internal Control Host;
    /// <summary>The strip item showing a toolbar or tab strip item.</summary>
    internal ToolStripItem Part;

    public string Name { get; set; }
    public object Tag { get; set; }

    public string Text
    {
      get { return text; }
      set { text = value; Changed(); }
    }

    public bool Visible
    {
      get { return visible; }
      set { visible = value; Changed(); }
    }

    public bool Enabled
    {
      get { return enabled; }
      set { enabled = value; Changed(); }
    }

    public int ImageIndex
    {
      get { return imageIndex; }
      set { imageIndex = value; Changed(); }
    }

    public string ToolTipText
    {
      get { return toolTipText; }
      set { toolTipText = value; Changed(); }
    }

    public event SmartItemClickEventHandler Click;

    public virtual void Select()
    {
    }

    /// <summary>Raises Click as if the user had clicked the item.</summary>
    public virtual void DoClick()
    {
      if (Click != null)
        Click(this, new SmartItemClickEventArgs());
    }

    public override string ToString()
    {
      return text;
    }

    /// <summary>The strip items to add to a ToolStrip for this item.</summary>
    internal virtual ToolStripItem[] Parts
    {
      get { return new ToolStripItem[] { Part }; }
    }

    internal void Run(MethodInvoker action)
    {
      if (Host != null && Host.IsHandleCreated && Host.InvokeRequired)
        Host.Invoke(action);
      else
        action();
    }

    protected void Changed()
    {
      Run(Apply);
    }

    /// <summary>Shows the stored state.</summary>
    internal virtual void Apply()
    {
      if (Part == null)
        return;
      Part.Text = text;
      Part.ImageIndex = imageIndex;
      Part.ToolTipText = toolTipText;
      Part.Enabled = enabled;
      Part.Visible = visible;
    }
  }

  /// <summary>
  /// Items of a toolbar, tab strip, combo or list. Strings are wrapped in the owner's item type.
  /// </summary>
  public class SmartItemCollection : IEnumerable
  {
    readonly List<SmartItem> list = new List<SmartItem>();
    readonly Control host;
    readonly Func<string, SmartItem> wrap;
    readonly Action<SmartItem> added;
    readonly Action cleared;

    internal SmartItemCollection(Control host, Func<string, SmartItem> wrap, Action<SmartItem> added, Action cleared)
    {
      this.host = host;
      this.wrap = wrap;
      this.added = added;
      this.cleared = cleared;
    }

    /// <summary>Items of a ToolStrip-based control.</summary>
    internal SmartItemCollection(ToolStrip strip, Func<string, SmartItem> wrap)
      : this(strip, wrap, item => strip.Items.AddRange(item.Parts), strip.Items.Clear)
    {
    }

    public int Count
    {
      get { return list.Count; }
    }

    public SmartItem this[int index]
    {
      get { return list[index]; }
    }

    public void Add(object item)
    {
      SmartItem smartItem = item as SmartItem ?? wrap(item.ToString());
      smartItem.Host = host;
      list.Add(smartItem);
      added(smartItem);
    }

    public void AddRange(object[] items)
    {
      foreach (object item in items)
        Add(item);
    }

    public void Clear()
    {
      list.Clear();
      cleared();
    }

    public IEnumerator GetEnumerator()
    {
      return list.ToArray().GetEnumerator();
    }
  }
}

namespace Xceed.SmartUI.UIStyle
{
  public enum UIStyle
  {
    WindowsXP,
    OfficeXP,
    XPObject
  }
}
