using System.Collections.Generic;
using ZwSoft.ZwCAD;

namespace ZWLibrary
{
    /// <summary>
    /// A class which contains the information about all Hatches in a Document
    /// </summary>
    public class Hatches
    {
        /// <summary>
        /// Gets all hatch pattern names
        /// </summary>
        public static List<string> Names
        {
            get
            {
                var names = new List<string>();

                // Names come from the host's pattern list and are copied into a new list on each
                // call.
                foreach (string name in ZwSoft.ZwCAD.Windows.Data.HatchPatterns.Instance.AllPatternsImp)
                {
                    names.Add(name);
                }

                return names;
            }
        }
    }
}
