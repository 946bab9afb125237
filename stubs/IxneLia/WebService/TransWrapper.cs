// Replacement of the report server's client (TransWrapper): the calls are answered from a local
// report store (ReportStore), in the folder given by the ReportStore setting (default "Store").
using System;
using System.Collections;
using System.Net;
using System.Threading;
using IxneLia.SharedCode;
using IxneLia.SharedCodeCS.Util;

namespace IxneLia.SharedCodeCS.WebService
{
  /// <summary>
  /// The client of the report server, shared by the whole program. Every call blocks for a short
  /// while, like a round trip to the server, and can be cancelled from another thread with
  /// cancelRequest, which makes the call throw RequestCancelledException. A call that would last
  /// longer than ServerTimeout fails with a timeout. Authenticate opens the session the other calls
  /// run in: they see only the accounts of the authenticated user.
  /// </summary>
  public class TransWrapper
  {
    /// <summary>PhysicianSearchCriteria.physicianType of dictating physicians.</summary>
    public const string PHYSICIAN_DICTATING = "dictating";

    public enum RequestState { Inactive, Active, Canceling }

    public class ConnectionToServerEstablishedArgs : EventArgs
    {
      public string serverFQDN;
    }

    public delegate void ConnectionToServerEstablishedHandler(object sender, ConnectionToServerEstablishedArgs e);

    /// <summary>Raised by a successful Authenticate, with the location of the store.</summary>
    public event ConnectionToServerEstablishedHandler ConnectionToServerEstablished;

    /// <summary>How long a call takes, in milliseconds, plus CALL_TIME_PER_REPORT for each report
    /// of a batch.</summary>
    private const int CALL_TIME = 300;
    private const int CALL_TIME_PER_REPORT = 50;

    private ReportStore store = new ReportStore(StubSettings.GetPath("ReportStore", "Store"));
    /// <summary>The authenticated user, null when there is none.</summary>
    private string user = null;
    /// <summary>Guards activeCalls and canceling; pulsed when a call ends.</summary>
    private object sync = new object();
    private int activeCalls = 0;
    private bool canceling = false;

    public TransWrapper()
    {
    }

    /// <summary>The store's folder, shown in the status bar.</summary>
    public string ServerUrl
    {
      get { return store.Folder; }
    }

    /// <summary>The longest a call may take, in milliseconds; kept in the settings.</summary>
    public int ServerTimeout
    {
      get { return Config.getIntegerSetting("TransWrapper", "ServerTimeout", 100000); }
      set { Config.SetSetting("TransWrapper", "ServerTimeout", value.ToString()); }
    }

    public RequestState StateOfRequest
    {
      get
      {
        lock (sync)
        {
          return activeCalls == 0 ? RequestState.Inactive : canceling ? RequestState.Canceling : RequestState.Active;
        }
      }
    }

    /// <summary>
    /// Logs on as the user and returns whether the name and password are right; an empty name
    /// logs on with Windows integrated security. The domain is not used by the store.
    /// </summary>
    public bool Authenticate(string user, string password, string domain)
    {
      this.user = Call(CALL_TIME, () => store.Authenticate(user, password));
      if (this.user != null && ConnectionToServerEstablished != null)
      {
        ConnectionToServerEstablishedArgs e = new ConnectionToServerEstablishedArgs();
        e.serverFQDN = ServerUrl;
        ConnectionToServerEstablished(this, e);
      }
      return this.user != null;
    }

    public bool Authenticate(string user, string password)
    {
      return Authenticate(user, password, null);
    }

    /// <summary>The transcription accounts the user can automate.</summary>
    public string[] GetAutomateTransAccounts()
    {
      return Call(CALL_TIME, () => store.GetAccounts(user));
    }

    /// <summary>Physicians (elements are Physician) of the criteria's accounts.</summary>
    public ArrayList SearchPhysicians(PhysicianSearchCriteria c)
    {
      return Call(CALL_TIME, () => store.SearchPhysicians(user, c));
    }

    /// <summary>Worktypes (elements are ReportWorktype) of the criteria's accounts.</summary>
    public ArrayList SearchReportWorktypes(ReportWorktypeSearchCriteria c)
    {
      return Call(CALL_TIME, () => store.SearchReportWorktypes(user, c));
    }

    /// <summary>The reports matching the criteria, by ascending global report id.</summary>
    public ResultsetHolder lookupReports(ReportSearchCriteria c)
    {
      return Call(CALL_TIME, () => store.LookupReports(user, c));
    }

    /// <summary>The reports as an RCF batch: the bytes of its zip file.</summary>
    public byte[] getReportBatch(Report[] reports)
    {
      return Call(CALL_TIME + CALL_TIME_PER_REPORT * reports.Length, () => store.GetReportBatch(user, reports));
    }

    /// <summary>
    /// Cancels the calls under way, which throw RequestCancelledException, and returns once they
    /// have ended. It does nothing when no call is under way.
    /// </summary>
    public void cancelRequest()
    {
      lock (sync)
      {
        if (activeCalls == 0)
          return;
        canceling = true;
        while (activeCalls > 0)
          Monitor.Wait(sync);
      }
    }

    /// <summary>Runs a request that takes the given time, in milliseconds.</summary>
    private T Call<T>(int time, Func<T> request)
    {
      lock (sync)
      {
        activeCalls++;
      }
      try
      {
        int timeout = ServerTimeout;
        DateTime start = DateTime.Now;
        while ((DateTime.Now - start).TotalMilliseconds < time)
        {
          lock (sync)
          {
            if (canceling)
              throw new RequestCancelledException();
          }
          if ((DateTime.Now - start).TotalMilliseconds >= timeout)
            throw new WebException("The operation has timed out", WebExceptionStatus.Timeout);
          Thread.Sleep(10);
        }
        return request();
      }
      finally
      {
        lock (sync)
        {
          if (--activeCalls == 0)
            canceling = false;
          Monitor.PulseAll(sync);
        }
      }
    }
  }
}
