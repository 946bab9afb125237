using System;

using Automate.Model;

namespace Automate.UI
{
  /// <summary>
  /// Holds a grid row of DownloadJobsList together with the DownloadJob it shows. A class, not a
  /// struct like BatchEntryRow and TaskListRow, because a lookup by name is compared with null.
  /// </summary>
  public class DownloadJobRow
  {
    private DownloadJob job;
    private Xceed.Grid.DataRow row;

    public DownloadJobRow(DownloadJob job)
    {
      this.job = job;
    }

    public DownloadJob Job
    {
      get { return job; }
    }

    public Xceed.Grid.DataRow Row
    {
      get { return row; }
      set { row = value; }
    }
  }
}
