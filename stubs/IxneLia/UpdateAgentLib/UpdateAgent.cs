// Stand-in for the update server's agent: polls the UpdateFeed file for a newer version.
using System.ComponentModel;
using System.Threading;

namespace IxneLia.SharedCodeCS.UpdateAgentLib
{
  /// <summary>
  /// Checks for a newer version of the program shortly after Start and then every hour, and
  /// raises UpdateAvailable (on a pool thread) while one is found.
  /// </summary>
  public class UpdateAgent
  {
    public enum UpdateAgentState { Stopped, Running }

    public delegate void UpdateAvailableEventHandler(object sender, CancelEventArgs e);

    /// <summary>A handler sets e.Cancel when the user paused updates.</summary>
    public event UpdateAvailableEventHandler UpdateAvailable;

    private const int FirstCheck = 10 * 1000;
    private const int CheckInterval = 60 * 60 * 1000;

    private Timer timer;
    private UpdateAgentState state = UpdateAgentState.Stopped;

    public UpdateAgentState State
    {
      get { return state; }
    }

    public void Start()
    {
      if (timer == null)
        timer = new Timer(Check);
      state = UpdateAgentState.Running;
      timer.Change(FirstCheck, Timeout.Infinite);
    }

    public void Stop()
    {
      state = UpdateAgentState.Stopped;
      if (timer != null)
        timer.Change(Timeout.Infinite, Timeout.Infinite);
    }

    private void Check(object unused)
    {
      if (state != UpdateAgentState.Running)
        return;
      if (UpdateAgentUtil.IsUpdateAvailable(IxneLia.SharedCodeCS.Util.IxneLiaApplication.AppVersion))
      {
        CancelEventArgs e = new CancelEventArgs();
        UpdateAvailableEventHandler handler = UpdateAvailable;
        if (handler != null)
          handler(this, e);
        if (e.Cancel)
        {
          // Paused: the agent stops and drops its listeners; whoever starts it again subscribes
          // again (FormMain.StartUpdateAgent).
          UpdateAvailable = null;
          Stop();
          return;
        }
      }
      if (state == UpdateAgentState.Running)
        timer.Change(CheckInterval, Timeout.Infinite);
    }
  }
}
