namespace Library
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    public class UI_MD5
    {
        /// <summary>
        /// The MD5 of the text's UTF-8 bytes, as lowercase hex.
        /// </summary>
        public static string GetMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }

    /// <summary>
    /// A moment written as MySQL DATETIME text.
    /// </summary>
    public class TimeStamp
    {
        private DateTime _time;

        public TimeStamp(DateTime time)
        {
            _time = time;
        }

        public override string ToString()
        {
            return _time.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
