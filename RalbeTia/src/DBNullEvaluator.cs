/*
 * Handler for unrecognized requests: Evaluate does nothing and Response returns an empty string.
 */
namespace RalbeTia
{
    public class DBNullEvaluator : DBEvaluator
    {
        public override void Evaluate() { }
        public override string Response() { return ""; }
    }
}
