/*
 * Asks the user to pick an entity, which may be nested inside a block, and returns its ObjectId
 * through the static AskForNestedItems. Editor exceptions are printed and not passed on, and the
 * result's status is not checked before its ObjectId is returned.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Library;
using ZwSoft.ZwCAD.EditorInput;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary
{
  public class NestedSelector
  {
    PromptNestedEntityResult _result;
    public NestedSelector() { }

    public static ObjectId AskForNestedItems(string prompt)
    {
      NestedSelector slct = new NestedSelector();
      slct.select(prompt);
      return slct._result.ObjectId; ;
    }

    private void select(string prompt)
    {
      var pneo = new PromptNestedEntityOptions("");
      pneo.Message = prompt;
      select(pneo);
    }

    private void select(PromptNestedEntityOptions pneo)
    {
      try
      {
        Editor ed = Core.Application.DocumentManager.MdiActiveDocument.Editor;
        _result = ed.GetNestedEntity(pneo);
      }
      catch (Exception ex)
      {
        ZWPrinter.Print(ex);
      }
    }

  }
}
