/*
 * Holds a lock on the active document between Lock and Unlock and moves focus to the drawing view;
 * Unlock needs a prior Lock.
 */
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Internal;

namespace ZWLibrary
{
    public class DocLocker
    {
        DocumentLock _docLock;
        public void Lock()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            _docLock = doc.LockDocument();
            Utils.SetFocusToDwgView();
        }

        public void Unlock()
        {
            _docLock.Dispose();
        }
    }
}
