/*
 * Releases a code from the computer it is bound to, after checking that the request comes from
 * that computer. Active and Locked codes go back to Free, while an Updated code only loses its PC
 * and host data and stays Updated. Errors are stored in es and thrown to the caller.
 */
namespace RalbeTia
{
    using License;

    public class DBCodeReturn : DBEvaluator
    {
        private ReturnRequest _request;
        private ReturnResponse _response;
        public ReturnResponse response { get { return _response; } }

        public DBCodeReturn(ReturnRequest request)
        {
            _request = request;
        }

        public override void Evaluate()
        {
            SzansaMySQL db = new SzansaMySQL();
            _response = new ReturnResponse();

            try
            {
                DBRecord rec = db.AskForCode(_request.code.ToString());

                if (rec.PC.Length > 0 && !rec.PC.Equals(_request.PC))
                {
                    _response.es = new InvalidPCError();
                    throw _response.es;
                }

                // eFree has no branch here, so a free code passes straight on to
                // ClearPreviousLices.
                if (rec.GetState() == DBStates.eActive)
                {
                    db.Return(_request.code.ToString());
                }
                else if (rec.GetState() == DBStates.eReleased)
                {
                    db.Return(_request.code.ToString());
                }
                else if (rec.GetState() == DBStates.eUpdated)
                {
                    db.ReturnUpdated(_request.code.ToString());
                }
                else if (rec.GetState() == DBStates.eInvalid) 
                { 
                    _response.es = new CannotReturnUnknownCode(); 
                }

                if (_response.es != null) { throw _response.es; }

                // After a successful return, every code that names this one as its predecessor has
                // its PreviousLic cleared, so its next activation skips the upgrade check in
                // DBCodeActivator.
                db.ClearPreviousLices(_request.code.ToString());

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
