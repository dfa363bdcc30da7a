using Library;
using System.Collections.Generic;

namespace ZWLibrary.UserInput
{
  /// <summary>
  /// Offers a list of strings in a dialog. The button captions come from textProvider.
  /// </summary>
  public class StringsSelectorByDialog
  {
    private ITextProvider _textProvider;
    private List<string> _elements;
    private string _title;

    public StringsSelectorByDialog(ITextProvider textProvider, List<string> elements, string title)
    {
      _textProvider = textProvider;
      _elements = elements;
      _title = title;
    }

    public void Ask()
    {
      StringsSelector_dlg dlg = new StringsSelector_dlg(_elements, _textProvider, _title);
    }

    /// <summary>
    /// Each read returns a new list, so changes made to it are not kept.
    /// </summary>
    public List<string> Selected
    {
      get
      {
        return new List<string>();
      }
    }
  }
}
