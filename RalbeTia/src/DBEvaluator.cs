/*
 * Common shape of each request handler: Evaluate does the database work, and Response serializes
 * the result.
 */
namespace RalbeTia
{
    public abstract class DBEvaluator
    {
        public abstract void Evaluate();
        public abstract string Response();

        protected DBEvaluator() { }
    }
}
