/*
 * Lets code add tooltip text to the cursor's point monitor event. The constructor subscribes to
 * PointMonitor on the editor captured when the type is first used. Each event with a computed
 * point is kept, and Display appends text to the most recent one, doing nothing before any event
 * arrives.
 */
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.ApplicationServices;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;
using System;

namespace ZWLibrary
{
    public class TooltipDisplayer : IZWDisplay
    {
        static Editor edi = Application.DocumentManager.MdiActiveDocument.Editor;
        PointMonitorEventArgs _e = null;
        public TooltipDisplayer()
        {
            edi.PointMonitor += new PointMonitorEventHandler(OnPointOver);
        }
        private void OnPointOver(object sender, PointMonitorEventArgs e)
        {
            if (!e.Context.PointComputed)
                return;
            try
            {
                _e = e;
            }
            catch (Exception ex)
            {
                ZWPrinter.Print(ex.Message);
            }
        }

        public void Display(string msg)
        {
            if (_e == null)
                return;
            _e.AppendToolTipText(msg);
        }
    }
}
