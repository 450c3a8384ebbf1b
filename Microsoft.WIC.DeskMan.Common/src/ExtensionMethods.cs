/*
 * SyncObject implements ISynchronizeInvoke without a UI thread. Invoke runs a delegate under a
 * private lock. BeginInvoke queues that same Invoke on the thread pool, stores its return value or
 * exception in an AsyncResult and then signals a ManualResetEvent. EndInvoke waits on that event
 * and reads AsyncState, which rethrows any captured exception.
 */
using System;
using System.ComponentModel;
using System.Threading;

internal class AsyncResult : IAsyncResult
{
    public bool IsCompleted { get; set; }
    public WaitHandle AsyncWaitHandle { get; internal set; }

    private object _state;
    public object AsyncState
    {
        get
        {
            // Reading the state is where a failure from the pooled call comes out, so EndInvoke
            // throws instead of returning a value.
            if (Exception != null)
                throw Exception;

            return _state;
        }
        internal set
        {
            _state = value;
        }
    }

    /// <summary>
    /// The delegate always runs on the thread pool.
    /// </summary>
    public bool CompletedSynchronously => false;

    internal Exception Exception { get; set; }
}

public class SyncObject : ISynchronizeInvoke
{
    private readonly object _sync;

    public SyncObject()
    {
        _sync = new object();
    }

    public IAsyncResult BeginInvoke(Delegate method, object[] args)
    {
        AsyncResult result = new AsyncResult();
        ManualResetEvent waitHandle = new ManualResetEvent(false);
        result.AsyncWaitHandle = waitHandle;

        ThreadPool.QueueUserWorkItem(new WaitCallback(x =>
        {
            try
            {
                result.AsyncState = Invoke(method, args);
            }
            catch (Exception ex)
            {
                result.Exception = ex;
            }

            // The flag is set before the event is signalled, so EndInvoke either sees the flag or
            // blocks until the signal.
            result.IsCompleted = true;
            waitHandle.Set();
        }));

        return result;
    }

    public object EndInvoke(IAsyncResult result)
    {
        if (!result.IsCompleted)
            result.AsyncWaitHandle.WaitOne();

        return result.AsyncState;
    }

    public object Invoke(Delegate method, object[] args)
    {
        lock (_sync)
            return method.DynamicInvoke(args);
    }

    /// <summary>
    /// Reporting true sends callers through Invoke or BeginInvoke, which both take the lock.
    /// </summary>
    public bool InvokeRequired => true;
}
