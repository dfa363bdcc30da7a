using System.Windows.Forms;
using ZwSoft.ZwCAD.EditorInput;

namespace Library.UserInput
{
    /// <summary>
    /// Asks a yes or no question; Ask gives Yes, No or Cancel.
    /// </summary>
    public interface IYesNoSelector
    {
        DialogResult Ask();
        PromptKeywordOptions Options { get; }
    }
}
