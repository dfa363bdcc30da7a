/*
 * Collects the IDs stored in the Tag of a form's controls when it is constructed, and Select later
 * makes them the active document's implied selection.
 */
using System.Windows.Forms;
using ZWLibrary;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Attributes;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary
{
  public class FormElementsIDSelector
  {
    private Form _form;
    private ObjectIdCollection _ids;


    public FormElementsIDSelector(Form form)
    {
      _form = form;
      _ids= new ObjectIdCollection();
      Form_FillCollection(_form, ref _ids);
    }

    private void Form_FillCollection(Form frm, ref ObjectIdCollection idc)
    {
      // Only direct children of the form are scanned, so tagged controls inside panels or group
      // boxes are not collected.
      foreach (Control c in frm.Controls)
      {
        if(c.Tag is ZWObjectId)
        {
          idc.Add(  ((ZWObjectId)c.Tag).Id);
        }
      }
    }

    public void Select()
    {
      if (_ids == null) { return; }
      var editor = Core.Application.DocumentManager.MdiActiveDocument.Editor;
      editor.SetImpliedSelection(_ids);
    }
  }
}
