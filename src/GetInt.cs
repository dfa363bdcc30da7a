/*
 * Prompts for a positive integer: the options reject zero, negative values and an empty reply. Ask
 * stores the prompt text, and on any status other than OK it returns CancelAll and leaves Selected
 * as it was; typing 5 sets Selected to 5.
 */
using ZwSoft.ZwCAD.EditorInput;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;
using static ZwSoft.ZwCAD.Runtime.Marshalling;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
  internal class GetInt
  {
    public PromptIntegerResult Result { get; private set; }
    public int Selected { get; private set; }
    public PromptIntegerOptions Options
    {
      get
      {
        PromptIntegerOptions pio = new PromptIntegerOptions(Message);
        pio.AllowZero = false;
        pio.AllowNone = false;
        pio.AllowNegative = false;
        return pio;
      }
    }

    public string Message;

    internal ErrorStatus Ask(string v)
    {
      Message = v;
      var doc = Core.Application.DocumentManager.MdiActiveDocument;
      Result = doc.Editor.GetInteger(Options);
      if (Result.Status != PromptStatus.OK) { return ErrorStatus.CancelAll; }
      Selected = Result.Value;
      return ErrorStatus.OK;
    }
  }
}
