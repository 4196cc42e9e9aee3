/*
 * Searches for codes that contain the requested text and returns their code strings in the
 * response. A request shorter than four characters is refused with InvalidCodeError before the
 * database is queried.
 */
using System.Collections.Generic;

namespace RalbeTia
{
    using License;

    public class DBCodeFind : DBEvaluator
    {
        private FindRequest _request;
        public FindResponse _response;

        public DBCodeFind(FindRequest request)
        {
            _request = request;
        }

        public override void Evaluate()
        {
            SzansaMySQL db = new SzansaMySQL();

            _response = new FindResponse();

            if (_request.code.ToString().Length < 4)
            {
                _response.es = new InvalidCodeError();
                return;
            }

            try
            {
                // FindTheCode wraps the text in % wildcards, so it matches anywhere in a code. A
                // SystemException, including the MySqlException that FindTheCode rethrows, is
                // stored in es.
                List<DBRecord> list = db.FindTheCode(_request.code.ToString());

                foreach(DBRecord rec in list)
                {
                    _response.Codes.Add(rec._code);
                }
            }
            catch (System.SystemException ds)
            {
                _response.es = ds;
            }
        }

        public override string Response()
        {
            return _response.ToString();
        }
    }
}
