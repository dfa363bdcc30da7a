/*
 * Lets the user pick any entity through AskForEntity, which prompts again until a pick succeeds or
 * is cancelled. The static MarkSelected helpers put an object into the document's implied
 * (pickfirst) selection and expand a group into its member entities first; the string overload
 * turns a handle into an ObjectId before that.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using Library;
using System;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
  public class EntitySelector
  {
    
    public PromptEntityResult SelectionResult;
    PromptEntityOptions _opt;

    public EntitySelector(string prompt, string rejectedMessage)
    {
      _opt = new PromptEntityOptions(prompt);
      _opt.SetRejectMessage(rejectedMessage);
      _opt.AddAllowedClass(typeof(Entity), false);
    }

    /// <summary>
    ///   Mark Selected Object ID after ID Handle
    /// </summary>
    /// <param name="handle">Handle of ID</param>
    public static void MarkSelected(string handle)
    {
      MarkSelected(new ZWObjectId(handle).Id);
    }

    /// <summary>
    ///   Mark Selected Object ID
    /// </summary>
    /// <param name="id">AutoCAD Object ID</param>
    public static void MarkSelected(ObjectId id)
    {
      // Invalid IDs, such as ObjectId.Null, are ignored without any message.
      if (!id.IsValid) { return; }

      var ed = Core.Application.DocumentManager.MdiActiveDocument?.Editor;

      var doc = Core.Application.DocumentManager.MdiActiveDocument;
      if (doc == null) { return; }
      var tm = doc.Database.TransactionManager;
      if (tm == null) { return; }

      try
      {
        var selIDs = new ObjectId[] { id };
        // The transaction only reads the object to see whether it is a group, so it is disposed
        // without a commit.
        using (var tr = tm.StartTransaction())
        {
          var selectedObject = tr.GetObject(id, OpenMode.ForRead);

          if (selectedObject is Group)
          {
            selIDs = ((Group)selectedObject).GetAllEntityIds();
          }
        }

        // Runs after the transaction has closed; for a group of three entities, the implied
        // selection gets those three IDs instead of the group's own ID.
        ed.SetImpliedSelection(selIDs);
      }
      catch (System.Exception ex)
      {
        // Failures are printed here rather than passed on to the caller.
        ZWPrinter.Print(ex);
      }
    }

    public ErrorStatus AskForEntity()
    {
      while (true)
      {
        var doc = Core.Application.DocumentManager.MdiActiveDocument;
        SelectionResult = doc.Editor.GetEntity(_opt);

        if (SelectionResult.Status == PromptStatus.OK) { break; }
        if (SelectionResult.Status == PromptStatus.Cancel) { return ErrorStatus.CancelAll; }
      }

      return ErrorStatus.OK;
    }

    public ObjectId Selected { get => SelectionResult.ObjectId; }
  }
}
