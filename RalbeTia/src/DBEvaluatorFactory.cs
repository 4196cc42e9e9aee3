/*
 * Picks the handler for a request by its runtime type, testing the types in a fixed order so that
 * the first match wins. A request of any other type gets a DBNullEvaluator, which does nothing and
 * answers with an empty string.
 */
namespace RalbeTia
{
    using License;

    public class DBEvaluatorFactory
    {
        static public DBEvaluator Create(OperationRequest request)
        {
            if (request is CheckRequest)
                return new DBCodeCheck((CheckRequest)request);

            if (request is ActivationRequest)
                return new DBCodeActivator((ActivationRequest)request);

            if (request is ReturnRequest)
                return new DBCodeReturn((ReturnRequest)request);

            if (request is ResetRequest)
                return new DBCodeReset((ResetRequest)request);

            if (request is LockRequest)
                return new DBCodeLock((LockRequest)request);

            if (request is FindRequest)
                return new DBCodeFind((FindRequest)request);

            return new DBNullEvaluator();
        }
    }
}
