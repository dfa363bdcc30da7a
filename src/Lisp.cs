/*
 * Calls into the host's native LISP interface: Run evaluates an expression string and getValue
 * reads a symbol's value. Both wrap the returned native result pointer in a ResultBuffer that owns
 * that memory. Both return null when no buffer came back, when wrapping failed, or when the call
 * threw, in which case the exception is printed.
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices.Filters;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using System.Runtime.InteropServices;
using ZwSoft.ZwCAD.Runtime;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Internal;
using Library;
using ZwSoft.ZwCAD.EditorInput;
using System.Security;

namespace ZWLibrary
{
	public class Lisp
	{
		public const short RTNONE = 5000;

		public const short RTREAL = 5001;

		public const short RTPOshort = 5002;

		public const short RTSHORT = 5003;

		public const short RTANG = 5004;

		public const short RTSTR = 5005;

		public const short RTENAME = 5006;

		public const short RTPICKS = 5007;

		public const short RTORshort = 5008;

		public const short RT3DPOshort = 5009;

		public const short RTLONG = 5010;

		public const short RTVOID = 5014;

		public const short RTLB = 5016;

		public const short RTLE = 5017;

		public const short RTDOTE = 5018;

		public const short RTNIL = 5019;

		public const short RTDXF0 = 5020;

		public const short RTT = 5021;

		public const short RTRESBUF = 5023;

		public const short RTMODELESS = 5027;

		public const short RTNORM = 5100;

		public const short RTERROR = -5001;

		public const short RTCAN = -5002;

		public const short RTREJ = -5003;

		public const short RTFAIL = -5004;

		public const short RTKWORD = -5005;

		public const short RTINPUTTRUNCATED = -5008;
		

		/// <summary>
		/// These native entry points are resolved by name in the host executable; strings are
		/// marshalled as Unicode where a CharSet is given.
		/// </summary>
		[DllImport("zwcad.exe", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		[SuppressUnmanagedCodeSecurity]
		private static extern int zcedEvaluateLisp(string arg, out IntPtr result);

		[DllImport("zwcad.exe", CallingConvention = CallingConvention.Cdecl)]
		private static extern int zcedInvoke(IntPtr args, out IntPtr result);

		[DllImport("zwcad.exe", EntryPoint = "zcedGetSym", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
		private static extern int acedGetSym(string args, out IntPtr result);

		public static ResultBuffer Run(string arg)
		{
            try
            {
				IntPtr resultBuffer = IntPtr.Zero;
				// The status code returned here is not read; only a non-zero result pointer counts
				// as success.
				zcedEvaluateLisp(arg, out resultBuffer);
				if (resultBuffer != IntPtr.Zero)
				{
					try
					{
						// The true argument hands ownership of the native buffer to the wrapper,
						// so disposing the returned ResultBuffer releases it.
						DisposableWrapper disposableWrapper = DisposableWrapper.Create(typeof(ResultBuffer), resultBuffer, true);
						return disposableWrapper as ResultBuffer;

					}
					catch
					{
						return null;
					}

				}
			}
            catch (System.Exception ex)
            {
				ZWPrinter.Print(ex);
            }


			// Reached when the result pointer was zero or an exception was printed.
			return null;
		}

		public static ResultBuffer getValue(string variableName)
		{
			try
			{
				IntPtr resultBuffer = IntPtr.Zero;
				// Looks up the symbol named by variableName; the result is handled the same way as
				// in Run.
				acedGetSym(variableName, out resultBuffer);
				if (resultBuffer != IntPtr.Zero)
				{
					try
					{
						DisposableWrapper disposableWrapper = DisposableWrapper.Create(typeof(ResultBuffer), resultBuffer, true);
						return disposableWrapper as ResultBuffer;
					}
					catch
					{
						return null;
					}
				}
			}
			catch (System.Exception ex)
            {
				ZWPrinter.Print(ex);
            }

			return null;
		}
	}
}
