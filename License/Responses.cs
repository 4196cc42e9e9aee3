/*
 * Response types for the licence operations, each a set of public fields, plus one data-free
 * exception class per failure an operation can report through es. Only CheckResponse,
 * ActivationResponse and FindResponse add fields of their own.
 */
namespace License
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// An answer to a request. ToString gives every field as plain text, one per line, and the
    /// error by its class name.
    /// </summary>
    public abstract class OperationResponse
    {
        public Exception es;

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            // Covers the public fields of the runtime type, es included, and writes each one as
            // "name: value".
            foreach (FieldInfo field in GetType().GetFields())
            {
                object value = field.GetValue(this);
                // Convert gives empty text for null and invariant-culture text for dates, so the
                // output does not vary with the machine's culture.
                string shown = Convert.ToString(value, CultureInfo.InvariantCulture);
                // An exception shows only its class name, for example InvalidCodeError, and never
                // its message.
                if (value is Exception) { shown = value.GetType().Name; }
                // A code list prints space-separated on one line, and an empty list leaves the
                // value empty.
                if (value is List<string>) { shown = string.Join(" ", (List<string>)value); }
                text.AppendLine(field.Name + ": " + shown);
            }
            return text.ToString();
        }
    }

    public class CheckResponse : OperationResponse
    {
        public DBStates _state;
        public DateTime _firstActivation;
        public string PCID;
        public string Host;
        public string HostHash;
    }

    public class ActivationResponse : OperationResponse
    {
        public DateTime FirstActivation;
    }

    public class ReturnResponse : OperationResponse { }

    public class ResetResponse : OperationResponse { }

    public class LockResponse : OperationResponse { }

    public class FindResponse : OperationResponse
    {
        /// <summary>
        /// Starts empty, so ToString prints no codes instead of failing on null.
        /// </summary>
        public List<string> Codes = new List<string>();
    }

    /// <summary>
    /// These classes carry no data; the type alone names the failure.
    /// </summary>
    public class InvalidPCError : Exception { }
    public class CodeHasBeedUpdated : Exception { }
    public class BeforeActivationReturnOldDocError : Exception { }
    public class CodeHaveBeedActivatedBefore : Exception { }
    public class InvalidCodeError : Exception { }
    public class DBOperationError : Exception { }
    public class ConectionError : Exception { }
    public class CodeUnknownError : Exception { }
    public class LicenseExpiredError : Exception { }
    public class DBIsNotRuningError : Exception { }
    public class CannotReturnUnknownCode : Exception { }
}
