/*
 * Callback contract that receives a collection of object ids through ItemsSelected.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public interface ISelectionMonitor
    {
        void ItemsSelected(ObjectIdCollection items);
    }
}
