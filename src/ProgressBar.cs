/*
 * Drives the host's status-bar progress meter and times its use. The constructor shows the meter
 * from 0 to steps and notes the start time. Step advances the meter, and Stop restores the status
 * bar and notes the end time.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace ZWLibrary
{
	public class ProgressBar
	{
		private int _currentStep;

		private DateTime _start;

		private DateTime _stop;

		/// <summary>
		/// Bound by its exported symbol name rather than a plain function name.
		/// </summary>
		[DllImport("zwcad.exe", EntryPoint = "?zcedSetStatusBarProgressMeter@@YAHPEB_WHH@Z", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		private static extern int acedSetStatusBarProgressMeter
		(
			string msg,
			int minpos,
			int maxpos
		);

		[DllImport("zwcad.exe", EntryPoint = "?zcedSetStatusBarProgressMeterPos@@YAHH@Z", CallingConvention = CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		private static extern int acedSetStatusBarProgressMeterPos(int nPos);

		[DllImport("zwcad.exe", EntryPoint = "?zcedSetStatusBarProgressMeterStop@@YAHXZ", CallingConvention = CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		private static extern void acedRestoreStatusBar();

		/// <summary>
		/// Meaningful only after Stop has set the end time.
		/// </summary>
		public TimeSpan Duration
		{
			get
			{
				return this._stop - this._start;
			}
		}

		public ProgressBar(string msg, int steps)
		{
			this._currentStep = 0;
			ProgressBar.acedSetStatusBarProgressMeter(msg, 0, steps);
			this._start = DateTime.Now;
		}

		public void Step()
		{
			this._currentStep++;
			ProgressBar.acedSetStatusBarProgressMeterPos(this._currentStep);
		}

		/// <summary>
		/// Sets the position to i and then advances it, so Step(5) shows 6.
		/// </summary>
		public void Step(int i)
		{
			this._currentStep = i;
			this.Step();
		}

		public void Stop()
		{
			ProgressBar.acedRestoreStatusBar();
			this._stop = DateTime.Now;
		}
	}

}
