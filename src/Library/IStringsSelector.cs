using System.Collections.Generic;
using System.Windows.Forms;

namespace Library
{
    /// <summary>
    /// Asks the user for some strings; Selected holds those chosen.
    /// </summary>
    public interface IStringsSelector
    {
        DialogResult Ask();
        List<string> Selected { get; set; }
    }
}
