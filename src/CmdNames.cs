namespace ZWLibrary
{
    class CmdNames
    {

        static private string _NAME = "CMDNAMES";
        /// <summary>
        /// True when the first word, with underscores and dots stripped, appears in upper case
        /// anywhere inside the CMDNAMES text; an empty first word gives false.
        /// </summary>
        public static bool Has(string cmdWithParams)
        {
            string cmd = ExplodeCommandParams(cmdWithParams);
            if (string.IsNullOrEmpty(cmd))
            {
                return false;
            }
            if (new ZWVariable(_NAME).GetAsString().Contains(cmd.ToUpperInvariant()))
            {
                return true;
            }
            return false;
        }

        private static string ExplodeCommandParams(string cmdWithParams)
        {
            string[] commandParams = cmdWithParams.Split(" ".ToCharArray());
            if (commandParams.Length == 0) return null;

            return commandParams[0].Replace("_", "").Replace(".", "");
        }
    }
}
