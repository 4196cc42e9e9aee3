namespace License
{
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// A licence code: four groups of four capital letters or digits joined by '-'.
    /// </summary>
    public class Code
    {
        private string _text;

        public Code(string text)
        {
            _text = text ?? "";
        }

        public bool IsValid()
        {
            return Regex.IsMatch(_text, "^[A-Z0-9]{4}(-[A-Z0-9]{4}){3}$");
        }

        public override string ToString()
        {
            return _text;
        }
    }

    /// <summary>
    /// Reads the licence kind out of a code: a second group of 'T' and three digits is a
    /// time-boxed licence of that many days; any other second group is a licence without end.
    /// </summary>
    public class CodeExploded
    {
        private Code _code;

        public CodeExploded(Code code)
        {
            _code = code;
        }

        public TimeLicComponent GetTime()
        {
            Match m = Regex.Match(_code.ToString(), "^[A-Z0-9]{4}-T([0-9]{3})(-[A-Z0-9]{4}){2}$");
            if (m.Success) { return new TimeBoxedLic(int.Parse(m.Groups[1].Value)); }
            return new TimeLicComponent();
        }
    }

    /// <summary>
    /// A licence without end.
    /// </summary>
    public class TimeLicComponent
    {
    }

    public class TimeBoxedLic : TimeLicComponent
    {
        private int _days;

        public TimeBoxedLic(int days)
        {
            _days = days;
        }

        public TimeSpan getLicensePeriod()
        {
            return TimeSpan.FromDays(_days);
        }

        /// <summary>
        /// The end of a period that starts now.
        /// </summary>
        public DateTime ExpirationDate()
        {
            return DateTime.UtcNow + getLicensePeriod();
        }
    }

    public enum DBStates
    {
        eInvalid,
        eFree,
        eActive,
        eUpdated,
        eReleased
    }

    public enum DBOperationStatus
    {
        eOk,
        eError,
        eInvalidCode,
        eCodeHaveBeedActiveBefore
    }

    /// <summary>
    /// A licence state; this one is not active.
    /// </summary>
    public class LicenseStateComponent
    {
        public virtual bool IsActive()
        {
            return false;
        }
    }

    /// <summary>
    /// An active licence near its end.
    /// </summary>
    public class ExpiringState : LicenseStateComponent
    {
        public override bool IsActive()
        {
            return true;
        }
    }
}
