/*
 * Runs the sync worker on a one-shot timer. OnStart claims the single-instance process mutex,
 * opens the log, creates the worker and starts the timer. Each tick takes the files mutex within a
 * timeout, runs the sync, logs any failure and then restarts the timer. OnStop and the tick share
 * a lock on this instance, so once the timer is stopped it is never started again.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.Timers;
using BRIVAVIK.Sync;
using EVDERIA.Common;

namespace EVDERIA.SyncService
{
    /// <summary>
    /// Windows service that posts the queued xml files of the sync working folder on every timer
    /// tick, while it holds the mutex that Tools takes when it looks at that folder.
    /// </summary>
    public class SyncService : ServiceBase
    {
        /// <summary>
        /// Held from OnStart until OnStop, so a second copy of the service refuses to start.
        /// </summary>
        private SyncSvcProcessMutex _processMutex;
        private Timer _timer;
        private SyncWorker _worker;
        private Log _log;

        public SyncService()
        {
            this.ServiceName = Config.SYNCSVC_NAME;
        }

        protected override void OnStart(string[] args)
        {
            _processMutex = new SyncSvcProcessMutex();
            if (!_processMutex.IsSingleInstance())
            {
                // Throwing here makes the start of the service fail.
                throw new InvalidOperationException(Config.SYNCSVC_NAME + " is already running.");
            }

            _log = new Log(Path.Combine(Config.IxdaviaFolderFullPath, @"Logs\Brivavik.SyncSvc.log"));
            _worker = new SyncWorker(false);

            _timer = new Timer(Config.SyncServiceTimerIntervalInMilliseconds);
            // The timer fires once per Start. The handler restarts it at its end, so two sync runs
            // never overlap.
            _timer.AutoReset = false;
            _timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            _timer.Start();
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                using (EvderiaMutex mutex = new SyncSvcFilesMutex())
                {
                    // If the mutex is not free within the timeout, this tick is skipped, but the
                    // next one is still scheduled.
                    if (mutex.WaitOne(Config.SyncServiceMutexTimeoutInMilliseconds))
                    {
                        _worker.Sincronize();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so one failed run does not end the
                // timer loop.
                _log.Write("Sync run failed.", ex);
            }

            //next tick
            lock (this)
            {
                // OnStop sets _timer to null under the same lock, so a tick that ends after a stop
                // does not restart it.
                if (_timer != null)
                    _timer.Start();
            }
        }

        protected override void OnStop()
        {
            lock (this)
            {
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer.Dispose();
                    _timer = null;
                }
            }
            _processMutex.Dispose();
        }
    }
}
