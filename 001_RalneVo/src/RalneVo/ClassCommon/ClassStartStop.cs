using System;
using System.Diagnostics;

namespace RalneVo.ClassCommon
{
    /// <summary>
    /// Stopwatch with a time limit: StartTime restarts it with a limit in seconds, StopTime reads
    /// the seconds gone since then (it keeps running) and LeftTime the seconds still left.
    /// </summary>
    internal class ClassStartStop
    {
        private readonly Stopwatch _watch = Stopwatch.StartNew();
        private double _limit;

        internal void StartTime(double seconds = 0.0)
        {
            _limit = seconds;
            _watch.Restart();
        }

        internal double StopTime()
        {
            return _watch.Elapsed.TotalSeconds;
        }

        /// <summary> Seconds left before the limit, less margin; never below 0. </summary>
        internal double LeftTime(double margin = 0.0)
        {
            return Math.Max(0.0, _limit - StopTime() - margin);
        }
    }
}
