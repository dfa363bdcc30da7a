/*
 * Holds a text provider, a list of strings and a title for choosing one of the strings. Ask builds
 * a StringsSelector_dlg from them, and Selected returns _choice, which starts as an empty string.
 */
using Library;
using System.Collections.Generic;

namespace ZWLibrary.UserInput
{
  public class StringsSelector
  {
    private ITextProvider _textProvider;
    private List<string> _elements;
    private string _title;
    private string _choice = "";

    public StringsSelector(  ITextProvider textProvider, List<string> elements, string title)
    {
      _textProvider = textProvider;
      _elements = elements;
      _title = title;
    }

    public void Ask()
    {
      StringsSelector_dlg dlg = new StringsSelector_dlg(_elements, _textProvider, _title);
    }

    public string Selected
    {
      get
      {
        return _choice;
      }
    }
  }
}
