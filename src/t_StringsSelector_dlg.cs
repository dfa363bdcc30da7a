/*
 * Test case that shows the string selector over twenty short strings, among them a repeated e and
 * d, with "t_StringsSelector_dlg" as the title, and then discards the choice.
 */
using System.Collections.Generic;
using Library;
using ZWLibrary.UserInput;

namespace ZWLibrary
{
  internal class t_StringsSelector_dlg : ZWTests.T_TestCase
  {
    public t_StringsSelector_dlg() { }

    public override void Evaluate()
    {
      var texts = new TestTexts();
      var elements = new List<string>
      {
        "A", "B", "C", "D", "E",
        "q", "w", "e", "a", "s", "d",
        "zx", "x", "c", "e", "r", "t", "d", "f", "g"
      };

      var selector = new StringsSelectorByDialog(texts, elements, "t_StringsSelector_dlg");
      selector.Ask();
      _ = selector.Selected;
    }

    /// <summary>
    /// Supplies the two button labels by key; get throws KeyNotFoundException for any other key, so
    /// the dialog may ask only for OK_btn and Cancel_btn.
    /// </summary>
    private class TestTexts : ITextProvider
    {
      private Dictionary<string, string> _texts = new Dictionary<string, string>();

      public TestTexts()
      {
        _texts["OK_btn"] = "OK";
        _texts["Cancel_btn"] = "Anuluj";
      }

      public string get(string ID)
      {
        return _texts[ID];
      }
    }
  }
}
