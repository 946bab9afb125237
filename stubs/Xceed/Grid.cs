// Replacement of the Xceed grid (Xceed.Grid) on a plain WinForms DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Xceed.Grid
{
  public enum SortDirection
  {
    None,
    Ascending,
    Descending
  }

  /// <summary>
  /// Read-only grid of unbound rows. The rows and their raw cell values live here; the hosted
  /// DataGridView only shows them (row Tag = DataRow). Setters may be called from any thread.
  /// </summary>
  public class GridControl : Control, ISupportInitialize
  {
    static readonly Bitmap blank = new Bitmap(1, 1);
    internal readonly DataGridView view = new DataGridView();
    SelectionMode selectionMode = SelectionMode.One;

    public GridControl()
    {
      Columns = new ColumnList(this);
      DataRows = new DataRowList(this);
      SelectedRows = new SelectedRowList(this);
      RowSelectorPane = new SelectorPane(view);
      view.Dock = DockStyle.Fill;
      view.AllowUserToAddRows = false;
      view.AllowUserToDeleteRows = false;
      view.AllowUserToResizeRows = false;
      view.RowHeadersVisible = false;
      view.MultiSelect = false;
      view.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      view.BackgroundColor = SystemColors.Window;
      view.ColumnHeaderMouseClick += HeaderClick;
      view.MouseDown += ViewMouseDown;
      view.CellFormatting += FormatCell;
      Controls.Add(view);
    }

    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }

    public ColumnList Columns { get; }
    public DataRowList DataRows { get; }
    public SelectedRowList SelectedRows { get; }
    /// <summary>GroupByRow and ColumnManagerRow; the column headers are always shown.</summary>
    public List<Row> FixedHeaderRows { get; } = new List<Row>();
    public DataRow DataRowTemplate { get; set; }
    public SelectorPane RowSelectorPane { get; }
    public Color GridLineBackColor { get; set; }
    public System.Drawing.Drawing2D.DashStyle GridLineStyle { get; set; }
    public bool HideSelection { get; set; }

    public Color GridLineColor
    {
      get { return view.GridColor; }
      set { view.GridColor = value; }
    }

    public bool ReadOnly
    {
      get { return view.ReadOnly; }
      set { view.ReadOnly = value; }
    }

    public BorderStyle BorderStyle
    {
      get { return view.BorderStyle; }
      set { view.BorderStyle = value; }
    }

    /// <summary>One selects a single row; MultiExtended allows Ctrl/Shift selection.</summary>
    public SelectionMode SelectionMode
    {
      get { return selectionMode; }
      set
      {
        selectionMode = value;
        view.MultiSelect = value == SelectionMode.MultiSimple || value == SelectionMode.MultiExtended;
      }
    }

    /// <summary>Runs the action on the UI thread once the handle exists.</summary>
    internal void Ui(MethodInvoker action)
    {
      if (IsHandleCreated && InvokeRequired)
        Invoke(action);
      else
        action();
    }

    /// <summary>Sorts the shown rows by the column's raw values, nulls first.</summary>
    internal void Sort(Column column)
    {
      foreach (Column c in Columns.list)
      {
        if (c != column)
          c.direction = SortDirection.None;
        c.view.HeaderCell.SortGlyphDirection = c.direction == SortDirection.Ascending ? SortOrder.Ascending
          : c.direction == SortDirection.Descending ? SortOrder.Descending : SortOrder.None;
      }
      if (column.direction != SortDirection.None)
        view.Sort(new RowComparer(column.FieldName, column.direction == SortDirection.Descending ? -1 : 1));
    }

    void HeaderClick(object sender, DataGridViewCellMouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left || !FixedHeaderRows.OfType<ColumnManagerRow>().Any(r => r.AllowSort))
        return;
      Column column = Columns.list[e.ColumnIndex];
      column.SortDirection = column.direction == SortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending;
    }

    /// <summary>
    /// A right-click selects the row under the mouse before the parent's context menu shows
    /// (the context-menu message goes up to the nearest parent that has one).
    /// </summary>
    void ViewMouseDown(object sender, MouseEventArgs e)
    {
      int index = view.HitTest(e.X, e.Y).RowIndex;
      if (e.Button == MouseButtons.Right && index >= 0 && !view.Rows[index].Selected)
      {
        view.ClearSelection();
        view.Rows[index].Selected = true;
      }
    }

    /// <summary>
    /// Shows blank cells for missing images, and shortens text in the middle for columns
    /// trimmed with EllipsisPath, so a path keeps its file name.
    /// </summary>
    void FormatCell(object sender, DataGridViewCellFormattingEventArgs e)
    {
      string text = e.Value as string;
      if (e.Value == null && view.Columns[e.ColumnIndex] is DataGridViewImageColumn)
        e.Value = blank;
      else if (text != null && Columns.list[e.ColumnIndex].Trimming == StringTrimming.EllipsisPath)
      {
        int full = TextRenderer.MeasureText(text, e.CellStyle.Font).Width;
        int width = view.Columns[e.ColumnIndex].Width - 8;
        if (full <= width)
          return;
        int keep = Math.Max(0, text.Length * width / full - 3);
        e.Value = text.Substring(0, keep / 3) + "..." + text.Substring(text.Length - (keep - keep / 3));
      }
      else
        return;
      e.FormattingApplied = true;
    }

    /// <summary>Compares shown rows by the raw value of one field.</summary>
    class RowComparer : IComparer
    {
      readonly string name;
      readonly int sign;

      public RowComparer(string name, int sign)
      {
        this.name = name;
        this.sign = sign;
      }

      public int Compare(object x, object y)
      {
        object a = ((DataRow)((DataGridViewRow)x).Tag).Cells[name].Value;
        object b = ((DataRow)((DataGridViewRow)y).Tag).Cells[name].Value;
        int result;
        if (a == null || b == null)
          result = (a == null ? 0 : 1) - (b == null ? 0 : 1);
        else if (a is IComparable && a.GetType() == b.GetType())
          result = ((IComparable)a).CompareTo(b);
        else
          result = string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        return sign * result;
      }
    }

    /// <summary>The row headers at the left of the rows.</summary>
    public class SelectorPane
    {
      readonly DataGridView view;

      internal SelectorPane(DataGridView view)
      {
        this.view = view;
      }

      public bool Visible
      {
        get { return view.RowHeadersVisible; }
        set { view.RowHeadersVisible = value; }
      }
    }

    public class ColumnList
    {
      readonly GridControl grid;
      internal readonly List<Column> list = new List<Column>();

      internal ColumnList(GridControl grid)
      {
        this.grid = grid;
      }

      /// <summary>Columns show in the order they are added.</summary>
      public void Add(Column column)
      {
        list.Add(column);
        column.grid = grid;
        grid.Ui(() =>
        {
          column.view = typeof(Image).IsAssignableFrom(column.DataType) ? new DataGridViewImageColumn() : (DataGridViewColumn)new DataGridViewTextBoxColumn();
          column.view.SortMode = DataGridViewColumnSortMode.Programmatic;
          grid.view.Columns.Add(column.view);
          column.Apply();
        });
      }

      public Column this[string fieldName]
      {
        get { return list.Find(c => c.FieldName == fieldName); }
      }
    }

    public class DataRowList : IEnumerable
    {
      readonly GridControl grid;
      readonly List<DataRow> list = new List<DataRow>();

      internal DataRowList(GridControl grid)
      {
        this.grid = grid;
      }

      public int Count
      {
        get { return list.Count; }
      }

      /// <summary>Adds an empty row at the end and returns it.</summary>
      public DataRow AddNew()
      {
        DataRow row = new DataRow();
        row.grid = grid;
        list.Add(row);
        grid.Ui(() =>
        {
          // The grid makes the first row added current and selected; only the user or the
          // program selects rows here.
          bool none = grid.view.SelectedRows.Count == 0;
          row.view = grid.view.Rows[grid.view.Rows.Add()];
          row.view.Tag = row;
          if (none)
            grid.view.ClearSelection();
        });
        return row;
      }

      public void Clear()
      {
        list.Clear();
        grid.Ui(() => grid.view.Rows.Clear());
      }

      /// <summary>Enumerates a copy, so cells may be set meanwhile.</summary>
      public IEnumerator GetEnumerator()
      {
        return list.ToArray().GetEnumerator();
      }
    }

    /// <summary>The selected rows, in the order shown.</summary>
    public class SelectedRowList : IEnumerable
    {
      readonly GridControl grid;

      internal SelectedRowList(GridControl grid)
      {
        this.grid = grid;
      }

      List<DataRow> Rows()
      {
        return grid.view.Rows.Cast<DataGridViewRow>().Where(r => r.Selected).Select(r => (DataRow)r.Tag).ToList();
      }

      public DataRow this[int index]
      {
        get { return Rows()[index]; }
      }

      /// <summary>Selects the row; under SelectionMode.One it replaces the selection.</summary>
      public void Add(Row row)
      {
        grid.Ui(() =>
        {
          if (!grid.view.MultiSelect)
            grid.view.ClearSelection();
          ((DataRow)row).view.Selected = true;
        });
      }

      public void Clear()
      {
        grid.Ui(() => grid.view.ClearSelection());
      }

      public IEnumerator GetEnumerator()
      {
        return Rows().GetEnumerator();
      }
    }
  }

  public class Column
  {
    internal GridControl grid;
    internal DataGridViewColumn view;
    internal SortDirection direction;
    string title;
    int width = 100;
    bool visible = true;

    public Column(string fieldName) : this(fieldName, typeof(string))
    {
    }

    public Column(string fieldName, Type dataType)
    {
      FieldName = fieldName;
      DataType = dataType;
    }

    public string FieldName { get; }
    public Type DataType { get; }
    public StringTrimming Trimming { get; set; } = StringTrimming.EllipsisCharacter;

    /// <summary>Header text; defaults to the field name.</summary>
    public string Title
    {
      get { return title ?? FieldName; }
      set { title = value; Update(); }
    }

    public int Width
    {
      get { return width; }
      set { width = value; Update(); }
    }

    public bool Visible
    {
      get { return visible; }
      set { visible = value; Update(); }
    }

    /// <summary>Setting a direction (again) sorts the rows shown now.</summary>
    public SortDirection SortDirection
    {
      get { return direction; }
      set
      {
        direction = value;
        if (grid != null)
          grid.Ui(() => grid.Sort(this));
      }
    }

    void Update()
    {
      if (grid != null)
        grid.Ui(Apply);
    }

    internal void Apply()
    {
      view.HeaderText = Title;
      view.Width = width;
      view.Visible = visible;
    }
  }

  /// <summary>Common base of the grid's rows.</summary>
  public class Row : ISupportInitialize
  {
    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
  }

  public class CellRow : Row
  {
    internal GridControl grid;
    internal DataGridViewRow view;

    public CellRow()
    {
      Cells = new CellList(this);
    }

    public CellList Cells { get; }

    /// <summary>Rows are shown as soon as they are added; nothing is left to commit.</summary>
    public void EndEdit()
    {
    }

    public class CellList
    {
      readonly CellRow row;
      readonly Dictionary<string, Cell> cells = new Dictionary<string, Cell>();

      internal CellList(CellRow row)
      {
        this.row = row;
      }

      public Cell this[string fieldName]
      {
        get
        {
          Cell cell;
          if (!cells.TryGetValue(fieldName, out cell))
            cells[fieldName] = cell = new Cell(row, fieldName);
          return cell;
        }
      }
    }

    /// <summary>Holds the raw value; the grid shows images as images and the rest as text.</summary>
    public class Cell
    {
      readonly CellRow row;
      readonly string name;
      object value;

      internal Cell(CellRow row, string name)
      {
        this.row = row;
        this.name = name;
      }

      public object Value
      {
        get { return value; }
        set
        {
          this.value = value;
          if (row.grid != null)
            row.grid.Ui(() =>
            {
              DataGridViewCell cell = row.view.Cells[row.grid.Columns[name].view.Index];
              cell.Value = value is Image || value == null ? value : (object)value.ToString();
            });
        }
      }
    }
  }

  public class DataRow : CellRow
  {
    public bool AllowCellNavigation { get; set; }
  }

  public class GroupByRow : Row
  {
    public bool Visible { get; set; }
  }

  public class ColumnManagerRow : Row
  {
    public bool AllowCellNavigation { get; set; }
    public bool AllowColumnReorder { get; set; }
    public bool AllowSort { get; set; } = true;
  }
}
