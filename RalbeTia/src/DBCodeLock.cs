/*
 * Sets a code's State to Locked, which DBRecord reads back as eReleased. The response carries no
 * result of the write, and exceptions raised here go to the caller.
 */
namespace RalbeTia
{
    using License;

    public class DBCodeLock : DBEvaluator
    {
        private LockRequest _request;
        private LockResponse _response;

        public DBCodeLock(LockRequest request)
        {
             _request = request;
        }

        public override void Evaluate()
        {
            SzansaMySQL db = new SzansaMySQL();
            DBRecord rec = db.AskForCode(_request.code.ToString());
            
            _response = new LockResponse();

            try
            {
                db.Lock(_request.code.ToString());
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public override string Response()
        {
            if (_response == null) { return ""; } //null response has not evaluat _request yet
            return _response.ToString();
        }
    }
}
