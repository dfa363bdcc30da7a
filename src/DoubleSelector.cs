/*
 * Asks for a number in the active document and keeps the prompt result; Evaluate reports CancelAll
 * only for a cancelled prompt and OK for any other status.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Runtime;
using Library;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;


namespace ZWLibrary
{
  public class DoubleSelector
  {
    private string _msg;
    private PromptDoubleResult _result;
    private PromptDoubleOptions _opts;

    public DoubleSelector(string msg)
    {
      _msg = msg;
      _opts = new PromptDoubleOptions(_msg);
    }
    public ErrorStatus Evaluate()
    {
      var doc = Core.Application.DocumentManager.MdiActiveDocument;
      _result = doc.Editor.GetDouble(_opts);
      if (_result.Status == PromptStatus.Cancel) { return ErrorStatus.CancelAll; }
      return ErrorStatus.OK;
    }
    /// <summary>
    /// Reads the value from the last Evaluate; before the first call _result is null, so this must
    /// come after Evaluate.
    /// </summary>
    public double Selected()
    {
      return _result.Value;
    }
  }
}
