/*
 * Tells whether a command, given with or without its parameters, is named in the CMDNAMES system
 * variable.
 */
namespace ZWLibrary
{
    using System;
    using System.Linq;
    using ZwSoft.ZwCAD.ApplicationServices;

    internal class CmdNames
    {
        public static bool Has(string cmdWithParams)
        {
            string first = ExplodeCommandParams(cmdWithParams);
            if (string.IsNullOrEmpty(first))
            {
                return false;
            }

            // This is a substring test against the variable's text, not an exact name match.
            if (new ZWVariable(_NAME).GetAsString().Contains(first))
            {
                return true;
            }
            return false;
        }
        private static string ExplodeCommandParams(string cmdWithParams)
        {
            string[] res = cmdWithParams.Split(" ".ToCharArray());
            if (res.Length == 0)
            {
                return null;
            }
            return res[0].Replace("_", "").Replace(".", "");
        }

        private static string _NAME = "CMDNAMES";
    }
}
