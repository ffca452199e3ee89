/*
 * Runs Run on one dedicated thread. Start raises Running and launches it; Stop clears Running and
 * blocks until Run returns.
 */
using System.Threading;

public abstract class RunAbleThread
{
    protected bool Running { get; private set; }
    
    private readonly Thread _runnerThread;

    protected RunAbleThread()
    {
        _runnerThread = new Thread(Run);
    }
    
    protected abstract void Run();

    public void Start()
    {
        Running = true;
        _runnerThread.Start();
    }

    public void Stop()
    {
        Running = false;
        _runnerThread.Join();
    }
}
