/*
 * Handles an activation request. It reads the code's record, rejects a request from a different
 * computer, and checks that a code issued as an upgrade may take over from its predecessor before
 * marking the code active. Failures in the checks are stored in the response's es field and
 * thrown, while failures reported by the activation write are only stored in es. After a
 * successful write the host name is saved both masked and as an MD5 hash, and the stored first
 * activation time is copied into the response.
 */
namespace RalbeTia
{
    using System;
    using License;
    using Library;

    public class DBCodeActivator : DBEvaluator
    {
        private ActivationRequest _request;
        private ActivationResponse _response;
        public ActivationResponse response { get { return _response; } }

        /// <summary>
        /// One SzansaMySQL instance per activator, shared by the checks, the activation and the
        /// host updates.
        /// </summary>
        private SzansaMySQL db = new SzansaMySQL();

        public DBCodeActivator(ActivationRequest request)
        {
            _request = request;
        }

        public override void Evaluate()
        {
           // A fresh response on each call, so an es value from an earlier evaluation is not
           // carried into this one.
           _response = new ActivationResponse();

           try
           {
               DBRecord before = db.AskForCode(_request.code.ToString());
               checkIfValidPC(before);
               checkIfIsUpdate(before);
               activate();
           }
           catch (System.Exception e)
           {
               throw e;
           }
        }

        /// <summary>
        /// An empty PC on the record means the code is not yet bound to a computer, so any
        /// requesting PC passes; otherwise the two PC strings must be equal.
        /// </summary>
        private void checkIfValidPC(DBRecord rec)
        {
            if (rec.PC.Length == 0)
            {
                return;
            }
            if (!rec.PC.Equals(_request.PC)) { _response.es = new InvalidPCError(); throw _response.es;}
            return; // ok
        }

        /// <summary>
        /// When the record names a predecessor, activation stops if that predecessor is still
        /// active or has ever been activated (its StartTime is not the default). A predecessor that
        /// was never activated is returned through DBCodeReturn using its own stored PC, and any
        /// error from that return becomes this response's error.
        /// </summary>
        private void checkIfIsUpdate(DBRecord rec)
        {
            string previousLicense = rec.GetPrevious();

            if (string.IsNullOrEmpty(previousLicense)) { return; } // this license was not created by updating another, skip check
            
            DBRecord prevlic = db.AskForCode(previousLicense);
            //sprawdza czy poprzenia licencja nie jest active
            if (prevlic.GetState() == DBStates.eActive)
            {
                _response.es = new CodeHasBeedUpdated();
                throw _response.es;
            }
            else
            {
                DBCodeReturn codeReturn;
                DateTime start = prevlic.StartTime;
                if (start.Equals(new DateTime()))
                {
                    codeReturn = new DBCodeReturn(new ReturnRequest(previousLicense, prevlic.PC));
                }
                else
                {
                    _response.es = new BeforeActivationReturnOldDocError();
                    throw _response.es;
                }
                codeReturn.Evaluate();
                if (codeReturn.response.es == null) { return; } // update check successfull
                _response.es = codeReturn.response.es;
                throw _response.es;
            }
        }

        /// <summary>
        /// SzansaMySQL.Activate keeps an existing Start_Date, so FirstActivation, which is read
        /// back after the write, is the first activation ever and not necessarily this one.
        /// </summary>
        private void activate()
        {
            DBOperationStatus res = db.Activate(_request.code.ToString(), _request.PC);
            if (res == DBOperationStatus.eOk)
            {
                db.SetHostMasked(_request.code.ToString(), maskHost(_request.host));
                db.SetHostHash(_request.code.ToString(), UI_MD5.GetMD5(_request.host));
                DBRecord rec = db.AskForCode(_request.code.ToString());
                _response.FirstActivation = rec.StartTime;
                return;
            }

            if (res == DBOperationStatus.eCodeHaveBeedActiveBefore) { _response.es = new CodeHaveBeedActivatedBefore(); return; }
            if (res == DBOperationStatus.eInvalidCode) { _response.es = new InvalidCodeError(); return; }
            if (res == DBOperationStatus.eError) { _response.es = new DBOperationError(); return; }
        }


        /// <summary>
        /// Keeps the first two and last two characters and replaces the rest with stars; for
        /// example, "server01" (8 characters) loops over i = 2..5 and becomes "se****01". A host
        /// shorter than 5 characters keeps its first character, adds one star, then appends
        /// everything from index 2, so "abcd" becomes "a*cd".
        /// </summary>
        private static string maskHost(string host)
        {
            string mask = "*";
            int vissable = 2;

            if (host.Length < 5)
            {
                return host.Substring(0, 1) + mask + host.Substring(2);
            }

            
            string s = host.Substring(0, vissable);
            for (int i = vissable; i < host.Length - vissable; ++i)
            { 
                s+= mask;
            }
            s += host.Substring(host.Length-vissable);
         
            return s;
        }

        

        public override string Response()
        {
            if (_response == null)
            {
                return ""; // jeszcze nie przeliczony - nie wygenerowane zapytanie zwrotne
            }
            return _response.ToString();
        }
    }
}
