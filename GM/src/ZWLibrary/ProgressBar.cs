/*
 * Drives the status-bar progress meter through native calls. The constructor shows the meter from
 * 0 to steps and records the start time, and Step moves it forward. Stop restores the normal
 * status bar and records the stop time, so Duration is only meaningful after Stop.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace ZWLibrary
{
    public class ProgressBar
    {
        [DllImport("zwcad.exe", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode,
            EntryPoint = "?zcedSetStatusBarProgressMeter@@YAHPEB_WHH@Z")]
        [SuppressUnmanagedCodeSecurity()]
        static extern int acedSetStatusBarProgressMeter(string msg, int minpos, int maxpos);

        [DllImport("zwcad.exe", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "?zcedSetStatusBarProgressMeterPos@@YAHH@Z")]
        [SuppressUnmanagedCodeSecurity()]
        static extern int acedSetStatusBarProgressMeterPos(int nPos);

        [DllImport("zwcad.exe", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "?zcedSetStatusBarProgressMeterStop@@YAHXZ")]
        [SuppressUnmanagedCodeSecurity()]
        static extern void acedRestoreStatusBar();

        public ProgressBar(string msg, int steps)
        {
            _currentStep = 0;
             acedSetStatusBarProgressMeter(msg, 0, steps);
            _start = System.DateTime.Now;
        }

        public void Step()
        {
            _currentStep += 1;
            acedSetStatusBarProgressMeterPos(_currentStep);
        }

        /// <summary>
        /// Sets the counter and then advances it, so Step(4) shows position 5.
        /// </summary>
        public void Step(int i)
        {
            _currentStep = i;
            Step();
        }
        public void Stop()
        {
            acedRestoreStatusBar();
            _stop = System.DateTime.Now;
        }

        public System.TimeSpan Duration
        {
            get { return _stop - _start; }
        }

        private int _currentStep;
        private System.DateTime _start;
        private System.DateTime _stop;
    }
}
