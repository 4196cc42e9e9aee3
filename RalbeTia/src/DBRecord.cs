namespace RalbeTia
{
    using License;
    using Library;
    using System;

    /// <summary>
    /// Struktura reprezentująca rekord z bazy danych. Żeby nie przechować jego stanu 
    /// jako int, używam enuma dla bezpieczeństwa typu.
    /// </summary>
    public class DBRecord
    {
        public string _code;                    ///< kod 
        private string _PCID;                    ///< id komputera
        private DateTime _firstActivationDate;  ///< poczatek stanu Active - pierwsza aktywacja
        private string _PreviousLic;            ///< ostatnia wersja
        private DBStates _state;                ///< potencjalnie numer stanu

        public string PC { get { return _PCID; } }

        /// <summary>
        /// Konstruktor zerujący pola.
        /// </summary>
        public DBRecord()
        {
            // The empty code makes IsInitialized false. The activation date stays at the default
            // DateTime, the marker for "never activated".
            _code = "";
            _PCID = "";
            _PreviousLic = "";
            _state = DBStates.eInvalid;
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="code">kod</param>
        /// <param name="State">typ kodu</param>
        /// <param name="PCID">id komputera</param>
        /// <param name="firstActivationDate">data aktywacji,lub 01.01.00</param>
        /// <param name="PreviousLic">id licencji poprzdniej,lub ""</param>
        public DBRecord(string code, string State, string PCID, DateTime firstActivationDate, string PreviousLic)
        {
            _code = code;
            _PCID = PCID;
            _firstActivationDate = firstActivationDate;
            _PreviousLic = PreviousLic;

            // Matching is case-sensitive. "Locked" maps to eReleased, any other text to eInvalid,
            // and a null State throws NullReferenceException.
            if (State.Equals("Free")) { _state = DBStates.eFree; return; }
            if (State.Equals("Active")) { _state = DBStates.eActive; return; }
            if (State.Equals("Updated")) { _state = DBStates.eUpdated; return; }
            if (State.Equals("Locked")) {_state = DBStates.eReleased; return; }

            _state = DBStates.eInvalid;
        }

        /// <summary>
        /// Czy rekord został uzupełniony
        /// </summary>
        /// <returns>true, jesli jest inicjalizowany</returns>
        public bool IsInitialized()
        {
            // Only the code decides: a record with an empty code counts as not filled in, whatever
            // its other fields hold.
            if (_code.Length == 0) { return false; }
            return true;
        }

        //Metody akcesowe

        public DBStates GetState() { return _state; }               ///< akcesor
        public string GetPrevious() { return _PreviousLic; }    ///< akcesor

        public DateTime StartTime { get { return _firstActivationDate; } }
        /// <summary>
        /// Neither constructor sets Host or HostHash, so they stay null until assigned.
        /// </summary>
        public string Host { get; set; }
        public string HostHash { get; set; }

        /// <summary>
        /// A default DateTime means "never activated". MySQL zero dates read with
        /// ConvertZeroDateTime arrive as that value.
        /// </summary>
        internal bool HaveBeedActivatedBefore()
        {
            DateTime firstActivation = StartTime;
            if (firstActivation.Equals(new DateTime())) { return false; }
            return true;
        }
    }
}
