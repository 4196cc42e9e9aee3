/*
 * Answers a status query for a code. It loads the record, rejects unknown codes and codes bound to
 * another computer, and copies the record's state, start time, PC and host data into the response;
 * for time-boxed codes it also reports expiry. Each rejection sets es and forces the state to
 * eInvalid. Exceptions are not rethrown but are turned into an error in es. The state starts as
 * eInvalid, so an exit that never overwrites it reports an invalid code.
 */
namespace RalbeTia
{
    using License;
    using Library;
    using System;

    public class DBCodeCheck : DBEvaluator
    {
        private CheckRequest _request;
        public CheckResponse _response;


        public DBCodeCheck(CheckRequest request)
        {
            _request = request;
        }

        /// <summary>
        /// Reads through _response, so it is usable only after Evaluate has created the response.
        /// </summary>
        public Exception es { get { return _response.es; } }

        public override void Evaluate()
        {
            SzansaMySQL db = new SzansaMySQL();

            _response = new CheckResponse();
            _response._state = DBStates.eInvalid; // tak było przez detfault

            try
            {
                DBRecord rec = db.AskForCode(_request.code.ToString());

                // AskForCode returns null when its query fails before a record is built. es is set
                // here, and the IsInitialized call that follows then raises a
                // NullReferenceException, which the catch maps to ConectionError.
                if (rec == null) 
                {
                    _response.es = new ConectionError();
                }

                //---------------------------------------------------
                // If a code does not exisit in the database, then it is unknown code.
                //---------------------------------------------------
                if (!rec.IsInitialized())
                {
                    _response.es = new CodeUnknownError();
                    _response._state = DBStates.eInvalid;
                    return;
                }

                //--------------------------------------------------
                // Computer is checked, client computer is in act
                //--------------------------------------------------
                if (rec.PC.Length > 0 && !rec.PC.Equals(_request.PC))
                {
                    _response.es = new InvalidPCError();
                    _response._state = DBStates.eInvalid;
                    return;
                }

                //--------------------------------------------------
                // Determine if code has expired.
                // This applies only to the TimeBoxed code type
                //--------------------------------------------------
                CodeExploded ce = new CodeExploded(_request.code);
                TimeLicComponent licComp = ce.GetTime();
                // From this point the record's own state is reported, so a code that passes the
                // checks below keeps eFree, eActive, eUpdated or eReleased.
                _response._state = rec.GetState(); // in case license is corrupeted the client will see active or not 
                _response._firstActivation = rec.StartTime;
                _response.PCID = rec.PC;
                _response.Host = rec.Host;
                _response.HostHash = rec.HostHash;

                //1. kod jest nowy == ***-eFree i StartTime == 01.01.00
                DateTime startTime = rec.StartTime;
                // A free code with a default StartTime has never been activated, so there is
                // nothing that could expire and the state copied above is returned.
                if (rec.GetState().Equals(DBStates.eFree))
                { //nowy
                    if (startTime.Equals(new DateTime())) {
                        return;
                    }
                }
                
                //2. mzoe być:  Free, Active, Updated (reset)
                if (licComp is TimeBoxedLic)
                {//obsluga kluczy czasowych
                    TimeBoxedLic tb = (TimeBoxedLic)licComp;
                    tb.ExpirationDate();

                    startTime = rec.StartTime;
                    if (startTime.Equals(new DateTime()))
                    {
                        return;
                    }
                    // Expiry counts from the stored start in UTC. For example, a code started 40
                    // days ago with a 30-day period is past start + period, so it gets
                    // LicenseExpiredError and eInvalid. A default StartTime means the code was
                    // never activated and returns earlier.
                    if(rec.StartTime + tb.getLicensePeriod() < DateTime.UtcNow)
                    {//---->wchodzi dziki czasowi
                        _response.es = new LicenseExpiredError();
                        _response._state = DBStates.eInvalid;
                        return;
                    }
                }            
            }
            catch (Exception ex)
            {
                // InvalidOperationException becomes DBIsNotRuningError, and NullReferenceException
                // (for example from a null record) becomes ConectionError. Any other exception is
                // passed through unchanged. In every case the state is eInvalid.
                _response._state = DBStates.eInvalid;
                if (ex is System.InvalidOperationException)
                {
                    _response.es = new DBIsNotRuningError();
                }
                else if(ex is NullReferenceException)
                {
                    _response.es = new ConectionError();
                }
                else
                {
                    _response.es = ex;
                }
            }
            return;
        }

        public override string Response()
        {
            return _response.ToString();
        }
    }
}
