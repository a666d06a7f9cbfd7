// The short runner that does the host program's part (not the host):
//   mono RevitHost.exe <model.json> <CommandClassFullName>
// builds the model, starts GaldaFen, runs the command and prints the Result and the model after.
using System;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono RevitHost.exe <model.json> <CommandClassFullName>");
                return 2;
            }
            Session session = Host.Load(args[0]);
            Console.WriteLine(session.Startup());
            Result result = session.Run(args[1]);
            Console.WriteLine("Result: " + result);
            Console.Write(session.Report());
            return 0;
        }
    }
}
