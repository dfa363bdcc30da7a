using Library;
using System.Collections.Generic;

namespace ZWLibrary.UserInput
{
  /// <summary>
  /// Offers a list of strings in a dialog. The button captions come from textProvider.
  /// </summary>
  public partial class StringsSelectorByDialog
  {
  }
}
