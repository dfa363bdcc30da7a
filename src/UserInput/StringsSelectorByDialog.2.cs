/*
 * Shows a modal StringsSelector_dlg built from the stored texts, strings and header. After the
 * dialog closes, it copies the dialog's Selected list and returns the dialog result.
 */
using Library;
using Library.UserInput;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZWLibrary.UserInput
{
    public partial class StringsSelectorByDialog : IStringsSelector
    {
        private ITextProvider _texts;
        private string _header;
        private List<string> _strings;
        
        public StringsSelectorByDialog(ITextProvider texts, List<string> strings, string header)
        {
            _texts = texts;
            _strings = strings;
            _header = header;
        }

        public DialogResult Ask()
        {
            StringsSelector_dlg dlg = new StringsSelector_dlg(_texts, _strings, _header);

            DialogResult result = dlg.ShowDialog();
            // Read before Dispose; it stays null unless OK was clicked, because only the OK
            // handler fills it.
            Selected = dlg.Selected;
            dlg.Dispose();
            return result;
        }

        public List<string> Selected { get; set; }
    }
}
