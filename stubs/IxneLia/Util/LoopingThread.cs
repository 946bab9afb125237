// Replacement of the shared library's LoopingThread.
using System;
using System.Threading;
using IxneLia.SharedCode;

namespace IxneLia.SharedCodeCS.Util
{
  /// <summary>
  /// A background thread that calls DoLoop() over and over until stopped. After a pass that did
  /// nothing (DoLoop returned false) it waits a second before the next one.
  /// </summary>
  public abstract class LoopingThread
  {
    public delegate void StartedEventHandler(object sender, EventArgs e);
    public delegate void StoppedEventHandler(object sender, EventArgs e);

    public event StartedEventHandler Started;
    public event StoppedEventHandler Stopped;

    private Thread thread;
    private volatile bool stopRequested;
    private volatile States state = States.Stopped;

    public States State
    {
      get { return state; }
    }

    /// <summary>One pass of work; true when work was done.</summary>
    public abstract bool DoLoop();

    public void Start()
    {
      if (state == States.Running)
      {
        return;
      }
      stopRequested = false;
      state = States.Running;
      thread = new Thread(new ThreadStart(run));
      thread.IsBackground = true;
      thread.Name = GetType().Name;
      thread.Start();
      if (Started != null)
      {
        Started(this, EventArgs.Empty);
      }
    }

    /// <summary>Stops the thread and waits for it to end.</summary>
    public void Stop()
    {
      Stop(true);
    }

    /// <summary>Asks the thread to stop after the current pass; waits for that if wait is set.</summary>
    public void Stop(bool wait)
    {
      stopRequested = true;
      if (wait)
      {
        thread.Join();
      }
    }

    private void run()
    {
      while (!stopRequested)
      {
        bool workDone = false;
        try
        {
          workDone = DoLoop();
        }
        catch (Exception e)
        {
          Log.logEvent(GetType().Name + " pass failed: " + e);
        }
        for (int i = 0; !workDone && !stopRequested && i < 10; i++)
        {
          Thread.Sleep(100);
        }
      }
      state = States.Stopped;
      if (Stopped != null)
      {
        Stopped(this, EventArgs.Empty);
      }
    }
  }
}
