/*
 * Runs a repeated work step on a dedicated background thread that can be started and stopped. The
 * base class calls RunLap in a loop until it returns false or Stop clears the running flag. Start
 * blocks until the worker has begun, and Stop waits for it to finish, aborting it after about a
 * second. SimpleThread supplies the step as a delegate, and SimpleThread<T> adds a typed parameter
 * that Stop hands back.
 */
using System;
using System.Threading;

namespace Brimeto.Rw.Cylenix.Core.Utils
{
    public abstract class Thread
    {
        private bool _is_running = false;
        private System.Threading.Thread thread_ref = null;
        private object _thread_parameter = null;

        private readonly object _lockObject = new object();
        private readonly string _name = string.Empty;

        public Thread()
            : this(string.Empty)
        {

        }
        public Thread(string Name)
        {
            _name = Name;
        }

        public virtual void Start()
        {
            Start(null);
        }

        public virtual void Start(object parameters)
        {
            lock (_lockObject)
            {
                // A second Start throws until the worker's finally block has cleared thread_ref,
                // so restarting after a stop is allowed.
                if ((thread_ref != null) || _is_running)
                    throw new InvalidOperationException();
                System.Threading.Thread tref = new System.Threading.Thread(_thread_runner);
                tref.IsBackground = true;
                tref.Name = _name;
                _thread_parameter = parameters;
                _is_running = false;
                // thread_ref is set before the thread starts so the wait loop below can tell a
                // worker that has already exited, leaving it null, from one that is not yet
                // running.
                thread_ref = tref;

                tref.Start();
                // The lock is held during this wait, so IsRunning callers block until the worker
                // has started.
                while (!_is_running && (thread_ref != null))
                    System.Threading.Thread.Sleep(10);
            }
        }
        public virtual void Stop()
        {
            lock (_lockObject)
            {
                if (thread_ref == null)
                    return;
                if (!this._is_running)
                    return;
                // The worker sees the cleared flag only between laps, so a lap already in progress
                // runs to its end first.
                _is_running = false;

                // give it a little time to self terminate
                int time_out = 1000;
                while (thread_ref != null)
                {
                    System.Threading.Thread.Sleep(10);
                    // Polling runs in 10 ms steps. After 100 steps, about 1000 ms, Abort is called
                    // once, and the loop then keeps waiting for the worker to clear thread_ref.
                    if (time_out > 0)
                    {
                        time_out -= 10;
                        if (time_out <= 0)
                            thread_ref.Abort();
                    }
                }
            }
        }
        public bool IsRunning
        {
            get
            {
                lock (_lockObject)
                    return this._is_running;
            }
        }
        /// <summary>
        /// The worker writes its flags without taking _lockObject, which lets Start and Stop wait
        /// on it while they hold that lock.
        /// </summary>
        private void _thread_runner()
        {
            try
            {
                object parameters = _thread_parameter;
                _is_running = true;
                do
                {
                }
                while (_is_running && RunLap(parameters));
            }
            catch (ThreadAbortException) { }
            finally
            {
                // This runs however the loop ends, and it is what releases the wait loops in Start
                // and Stop.
                _is_running = false;
                thread_ref = null;
            }
        }
        protected abstract bool RunLap(object parameters);
    }

    public class SimpleThread : Thread
    {
        private readonly Func<object, bool> _lap_runner;
        public SimpleThread(Func<object, bool> LapRunner)
            : this(string.Empty, LapRunner)
        {
        }
        public SimpleThread(string Name, Func<object, bool> LapRunner)
            : base(Name)
        {
            _lap_runner = LapRunner;
        }
        protected override bool RunLap(object parameters)
        {
            return _lap_runner(parameters);
        }
    }
    public class SimpleThread<T> where T : class
    {
        private readonly SimpleThread _thread;
        private bool _isRunning;
        private T _parameter;

        public SimpleThread(Func<T, bool> LapRunner) : this(string.Empty, LapRunner) { }

        private readonly object _lockObject = new object();
        public SimpleThread(string Name, Func<T, bool> LapRunner)
        {
            // Arguments that are not a T reach LapRunner as null because of the as cast.
            this._thread = new SimpleThread(Name, (arg => LapRunner(arg as T)));

        }

        public void Start(T Parameters)
        {

            lock (_lockObject)
            {
                if (this.isRunning)
                    throw new Exception("Already running.");
                _parameter = Parameters;
                _thread.Start(_parameter);
                // Only Stop clears this flag, so it stays true after the lap runner has ended on
                // its own.
                this.isRunning = true;
            }
        }
        public T Stop()
        {

            lock (_lockObject)
            {
                if (!this.isRunning)
                    throw new Exception("Not running.");
                _thread.Stop();
                this.isRunning = false;
                // Returns the object passed to Start, so a lap runner that fills it in can hand
                // results back to the caller.
                return _parameter;
            }
        }
        public bool isRunning { get { return _isRunning; } private set { _isRunning = value; } }

    }
}
