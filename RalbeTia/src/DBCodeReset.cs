/*
 * Frees a code by clearing its PC, host name and host hash and setting its State to Free.
 * Start_Date and PreviousLic are left as they are, so a later activation keeps the original start
 * time. Exceptions go to the caller.
 */
namespace RalbeTia
{
    using License;

    public class DBCodeReset : DBEvaluator
    {
        private ResetRequest _request;
        private ResetResponse _response;
        
        public DBCodeReset(ResetRequest request)
        {
            _request = request;
        }

        public override void Evaluate()
        {
            SzansaMySQL db = new SzansaMySQL();

            _response = new ResetResponse();

            try
            {
                db.Reset(_request.code.ToString());
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }

        public override string Response()
        {
            return _response.ToString();
        }
    }
}
