using System;
using System.Threading;
using RalneVo.ClassCommon;

namespace RalneVo.ClsShape.CadShapeDef
{
    /// <summary> A class thread-safe operations </summary>
    internal class LookData
    {
        bool bStateWrite = false;
        int countRead = 0;
        bool bBusy = false;
        readonly object gate = new object();
        readonly int _maxTimeout;

        internal LookData(int msecTimeout = 100)
        {
            _maxTimeout = msecTimeout;
        }
        /// <summary>
        /// A positive argument overrides the per-call wait. Zero or negative falls back to the
        /// constructor timeout. If that is also not positive, the timeout checks below never fire
        /// and the wait has no limit.
        /// </summary>
        int Timer(int msecTimeout)
        {
            if (msecTimeout > 0)
                return msecTimeout;
            else
                return _maxTimeout;
        }
        internal bool LockRead(int msecTimeout = 0)
        {
            int tm;
            // Fast path: with no gate held and no writer, the reader is counted without sleeping.
            // The flags are read again after the count is raised: a writer taking the gate
            // meanwhile either sees this reader or is seen here, and then the reader backs out.
            if (!bBusy && !bStateWrite)
            {
                Interlocked.Increment(ref countRead);
                if (!bBusy && !bStateWrite)
                    return true;
                Interlocked.Decrement(ref countRead);
            }
            // The timeout is measured from here and covers both the gate wait and the writer wait.
            tm = Environment.TickCount;
            while (true)
            {
                while (bBusy)
                {
                    Thread.Sleep(1);
                    if (!bBusy)
                        break;
                    if (Timer(msecTimeout) > 0 && Environment.TickCount - tm > Timer(msecTimeout))
                        return false;
                }
                // After the gate looks free, the reader pauses 2 ms and checks again before taking
                // it. A writer pauses 3 ms. The check and the take are one step under the lock, so
                // only one caller gets the gate.
                Thread.Sleep(2);
                lock (gate)
                    if (!bBusy)
                    {
                        bBusy = true;
                        break;
                    }
            }
            // Holding bBusy blocks new readers, including the fast path, and writers while this
            // reader waits for the writer to release.
            while (bStateWrite)
            {
                Thread.Sleep(1);
                if (!bStateWrite)
                    break;
                if (Timer(msecTimeout) > 0 && Environment.TickCount - tm > Timer(msecTimeout))
                {
                    // The gate must be released on timeout, or every later caller would block on
                    // bBusy.
                    bBusy = false;
                    return false;
                }
            }
            Interlocked.Increment(ref countRead);
            bBusy = false;
            return true;
        }
        internal bool LockWrite(int msecTimeout = 0)
        {
            int tm;
            tm = Environment.TickCount;
            while (true)
            {
                while (bBusy)
                {
                    Thread.Sleep(1);
                    if (!bBusy)
                        break;
                    if (Timer(msecTimeout) > 0 && Environment.TickCount - tm > Timer(msecTimeout))
                        return false;
                }
                Thread.Sleep(3);
                lock (gate)
                    if (!bBusy)
                    {
                        bBusy = true;
                        break;
                    }
            }
            // While this writer holds the gate, no new reader can be counted, so it only has to
            // wait for existing readers to unlock.
            while (bStateWrite || countRead > 0)
            {
                Thread.Sleep(1);
                if (!bStateWrite && countRead == 0)
                    break;
                if (Timer(msecTimeout) > 0 && Environment.TickCount - tm > Timer(msecTimeout))
                {
                    bBusy = false;
                    return false;
                }
            }
            bStateWrite = true;
            bBusy = false;
            // This is always true at this point; false is returned only on timeout.
            return bStateWrite;
        }
        /// <summary>
        /// Locks the state of the.
        /// </summary>
        /// <param name="c_state">State of the c.</param>
        /// <param name="msecTimeout">The msec timeout.</param>
        /// <returns></returns>
        internal bool Lock(Lock_state c_state = Lock_state.LOCK_READ, int msecTimeout = 0)
        {
            // LOCK_OFF takes nothing and reports failure. Every state other than LOCK_READ
            // requests a write lock.
            if (c_state == Lock_state.LOCK_OFF)
                return false;
            if (c_state == Lock_state.LOCK_READ)
               return LockRead(msecTimeout);
            else
               return LockWrite(msecTimeout);
        }
        /// <summary>
        /// Закрывает доступ для чтения
        /// </summary>
        internal void UnLockRead()
        {
            // Extra unlock calls leave the reader count at zero instead of going negative.
            if (countRead > 0)
                Interlocked.Decrement(ref countRead);
        }
        /// <summary>
        /// Закрывает доступ для записи
        /// </summary>
        internal void UnLockWrite()
        {
            bStateWrite = false;
        }
        internal void UnLock(Lock_state c_state = Lock_state.LOCK_OFF)
        {
            if (c_state == Lock_state.LOCK_READ)
            {
                UnLockRead();
                return;
            }
            if (c_state == Lock_state.LOOK_WRITE)
            {
                UnLockWrite();
                return;
            }
            // LOCK_RW clears the writer flag, all reader counts and the gate at once. LOCK_OFF
            // does nothing.
            if (c_state == Lock_state.LOCK_RW)
            {
                bStateWrite = false;
                countRead = 0;
                bBusy = false;
            }
        }
        public override string ToString()
        {
            if (!bStateWrite)
                return "LockRead Count=" + countRead.ToString();
            else
                return "LockWrite=True";
        }
    }
}
