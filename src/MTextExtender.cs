/*
 * Removes inline color codes from an MText's contents with a regular expression.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using System.Text.RegularExpressions;

namespace ZWLibrary
{
    /// <summary>
    /// Clear MText class from optional dynamic properties.
    /// </summary>
    public static class MTextExtender
    {
        public static void RemoveColorFormating(this MText txt)
        {
            if (!txt.IsWriteEnabled)
                return;
            string content = txt.Contents;

            // Matches a backslash, C or c, one or more digits and a semicolon, so "\C1;Text"
            // becomes "Text".
            var regexp = @"\\[Cc]\d+;";
            content = Regex.Replace(content, regexp, "");
            txt.Contents = content;
        }
    }
}
