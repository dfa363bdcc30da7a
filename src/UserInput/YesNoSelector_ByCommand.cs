/*
 * Asks a yes or no question on the command line. The Options getter builds a keyword prompt from
 * the prompt text and the two keywords, plus an optional default. Ask maps the answer to a
 * DialogResult.
 */
using Library.UserInput;
using System;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;

namespace ZWLibrary.UserInput
{
    public class YesNoSelector_ByCommand : IYesNoSelector
    {
        private string prompt;
        private string yes;
        private string no;
        private string defval;

        public YesNoSelector_ByCommand(string prompt, string yes, string no, string defval = "")
        {
            this.prompt = prompt;
            this.yes = yes;
            this.no = no;
            this.defval = defval;
        }

        public PromptKeywordOptions Options
        {
            get
            {
                PromptKeywordOptions options = new PromptKeywordOptions(prompt);
                options.Keywords.Add(yes);
                options.Keywords.Add(no);
                // A null or empty default leaves the prompt with no default keyword.
                if (!string.IsNullOrEmpty(defval))
                {
                    options.Keywords.Default = defval;
                }
                return options;
            }

        }

        public DialogResult Ask()
        {
            Document dwg = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var ed = dwg.Editor;
            PromptResult pr = ed.GetKeywords(Options);
            // Any status other than OK, such as a cancelled prompt, returns Cancel.
            if (pr.Status != PromptStatus.OK)
            {
                return (DialogResult.Cancel);
            }
            // Any answer other than the yes keyword counts as No; the match is exact and
            // case-sensitive.
            if (pr.StringResult.Equals(yes))
                return DialogResult.Yes;
            return DialogResult.No;
        }
    }
}
