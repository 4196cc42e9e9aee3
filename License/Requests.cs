/*
 * Request objects for the licence operations. Each holds its code as a Code, which turns null into
 * empty text, and a PC identifier, where null also becomes empty.
 */
namespace License
{
    public abstract class OperationRequest
    {
        public Code code;
        public string PC;

        protected OperationRequest(string code, string PC)
        {
            this.code = new Code(code);
            this.PC = PC ?? "";
        }
    }

    public class CheckRequest : OperationRequest
    {
        public CheckRequest(string code, string PC) : base(code, PC) { }
    }

    public class ActivationRequest : OperationRequest
    {
        /// <summary>
        /// Only activation carries a host name, stored as given, null included.
        /// </summary>
        public string host;

        public ActivationRequest(string code, string PC, string host) : base(code, PC)
        {
            this.host = host;
        }
    }

    public class ReturnRequest : OperationRequest
    {
        public ReturnRequest(string code, string PC) : base(code, PC) { }
    }

    public class ResetRequest : OperationRequest
    {
        public ResetRequest(string code) : base(code, "") { }
    }

    public class LockRequest : OperationRequest
    {
        public LockRequest(string code) : base(code, "") { }
    }

    public class FindRequest : OperationRequest
    {
        /// <summary>
        /// Reset, Lock and Find have no PC and pass empty text. Find puts its search text in the
        /// code field, so that text need not be a valid code.
        /// </summary>
        public FindRequest(string text) : base(text, "") { }
    }
}
