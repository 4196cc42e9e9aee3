namespace RalbeTia.Example
{
    using System;
    using System.Collections;
    using License;

    /// <summary>
    /// Runs one operation on the licence code database:
    ///   check CODE PC | activate CODE PC HOST | return CODE PC | reset CODE | lock CODE | find TEXT
    ///   insert CODE [CODE...] | update NEWCODE OLDCODE
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2) { Console.WriteLine("usage: check|activate|return|reset|lock|find|insert|update values..."); return 1; }
            string a2 = args.Length > 2 ? args[2] : "";

            switch (args[0])
            {
                case "insert":
                    if (args.Length == 2) { Console.WriteLine(CodePopulator.Insert(args[1])); }
                    else { Console.WriteLine(CodePopulator.Insert(new ArrayList(args).GetRange(1, args.Length - 1))); }
                    return 0;
                case "update":
                    Console.WriteLine(CodePopulator.Insert(args[1], a2));
                    return 0;
            }

            OperationRequest request = null;
            switch (args[0])
            {
                case "check": request = new CheckRequest(args[1], a2); break;
                case "activate": request = new ActivationRequest(args[1], a2, args.Length > 3 ? args[3] : ""); break;
                case "return": request = new ReturnRequest(args[1], a2); break;
                case "reset": request = new ResetRequest(args[1]); break;
                case "lock": request = new LockRequest(args[1]); break;
                case "find": request = new FindRequest(args[1]); break;
            }

            DBEvaluator evaluator = DBEvaluatorFactory.Create(request);
            try
            {
                evaluator.Evaluate();
            }
            catch (Exception)
            {
                // The evaluators that throw keep the error in their response too.
            }
            Console.Write(evaluator.Response());
            return 0;
        }
    }
}
