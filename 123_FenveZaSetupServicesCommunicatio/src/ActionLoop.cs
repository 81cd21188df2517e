/*
 * Runs registered polling callbacks one at a time in round-robin order on a background worker,
 * pausing 100 ms after each one. A callback may return an Action, which is passed back through
 * progress reporting so that it runs in the synchronization context the worker captured when it
 * started. SyncDo takes the same lock, so synchronous work never overlaps a callback. Go must run
 * before ASyncDo can register anything.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace FenveZa.Setup.Services.Communications.ECMP
{
    internal class ActionLoop
    {
        private BackgroundWorker _Worker;

        /// <summary>
        /// Starts the loop only once; a second call while a worker exists does nothing.
        /// </summary>
        public void Go()
        {
            if (_Worker == null)
            {
                _Worker = new BackgroundWorker();
                _Worker.WorkerReportsProgress = true;
                _Worker.WorkerSupportsCancellation = true;
                _Worker.ProgressChanged -= _Worker_ProgressChanged;
                _Worker.ProgressChanged += _Worker_ProgressChanged;
                _Worker.DoWork -= _Worker_DoWork;
                _Worker.DoWork += _Worker_DoWork;

                _Worker.RunWorkerAsync();
            }
        }

        public void Stop()
        {
            // Cancelling while holding the list lock stops the loop from re-queuing an entry after
            // the list is cleared. Each entry's disconnect action then runs on the calling thread.
            lock (_LoopDos)
            {
                if (_Worker != null)
                {
                    _Worker.CancelAsync();
                    _Worker = null;
                }
                foreach (Tuple<Func<Action>, Action> Break in _LoopDos)
                {
                    Break.Item2.Invoke();
                }
                _LoopDos.Clear();
            }
        }

        private void _Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Captured locally because Stop sets the field to null while this loop may still be
            // running.
            BackgroundWorker Worker = _Worker;
            while (!Worker.CancellationPending)
            {
                Tuple<Func<Action>, Action> LoopTodo = null;

                lock (_LoopDos)
                {
                    if (_LoopDos.Count > 0)
                        LoopTodo = _LoopDos[0];
                }

                if (LoopTodo != null)
                {
                    Action Result = null;
                    lock (this)
                        Result = LoopTodo.Item1.Invoke();
                    if (Result != null)
                        Worker.ReportProgress(100, Result);
                    Thread.Sleep(100);
                }
                lock (_LoopDos)
                    if (!Worker.CancellationPending)
                        if (_LoopDos.Count > 1)
                        {
                            // Moves the entry that just ran to the end, so [A, B, C] becomes [B,
                            // C, A]; with one entry, nothing changes.
                            _LoopDos.Remove(LoopTodo);
                            _LoopDos.Add(LoopTodo);
                        }
            }
        }

        private void _Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
                if (e.UserState is Action)
                    ((Action)e.UserState).Invoke();
        }

        public void SyncDo(Func<bool> ToDo)
        {
            lock (this)
            {
                ToDo.Invoke();
            }
        }

        private List<Tuple<Func<Action>, Action>> _LoopDos = new List<Tuple<Func<Action>, Action>>();

        /// <summary>
        /// Registrations made before Go or after Stop are dropped without notice.
        /// </summary>
        public void ASyncDo(Func<Action> ToDo, Action OnDisconnect)
        {
            lock (_LoopDos)
            {
                if (_Worker != null)
                {
                    _LoopDos.Add(new Tuple<Func<Action>, Action>(ToDo, OnDisconnect));
                }
            }
        }
    }
}
