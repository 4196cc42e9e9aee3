/*
 * Keeps the module's disabled flag in memory and carries it between sessions in a user-level
 * environment variable. Initialize reads the variable, Terminate writes it back, and in between
 * Disable and Enable change only the in-memory value.
 */
namespace GM
{
    using System;

    public class GM_Module_mem
    {
        private static bool _isDisabled = false;
        private static string DISABLED_MEM_NAME = "GM_Module_disabled";
        private static string DISABLED_MEM_SIGN = "+";

        public static void Initialize()
        {
            _isDisabled = false;
            var disabled_combined = Environment.GetEnvironmentVariable(
                DISABLED_MEM_NAME,
                EnvironmentVariableTarget.User);
            // Only the exact value "+" disables the module; a missing variable or any other text
            // leaves it enabled.
            if (!string.IsNullOrEmpty(disabled_combined) &&
                disabled_combined.Equals(DISABLED_MEM_SIGN))
            {
                _isDisabled = true;
            }
        }

        public static void Terminate()
        {
            // When the module is enabled, an empty value is written, and .NET deletes the user
            // variable when given an empty value.
            string disabled = "";
            if (_isDisabled) disabled = DISABLED_MEM_SIGN;

            Environment.SetEnvironmentVariable(
                DISABLED_MEM_NAME,
                disabled,
                EnvironmentVariableTarget.User);
        }

        public static bool IsDisabled
        {
            get
            {
                return _isDisabled;
            }
        }

        internal static void Disable()
        {
            _isDisabled = true;
        }

        internal static void Enable()
        {
            _isDisabled = false;
        }
    }
}
