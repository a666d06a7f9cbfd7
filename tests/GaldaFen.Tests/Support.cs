using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RevitHost;

// The commands share static state and windows, as in the host: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GaldaFen.Tests
{
    internal static class Support
    {
        /// <summary>A model of Models/, with the test's own keys (picks, steps, ...) put in.</summary>
        public static Session Load(string file, string keys = "{}")
        {
            JObject model = JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(Support).Assembly.CodeBase).LocalPath), "Models", file)));
            model.Merge(JObject.Parse(keys), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            return Host.Load(model.ToString());
        }

        /// <summary>The model as the runner prints it, less the list of transactions.</summary>
        public static string Model(this Session s) => string.Join("\n", s.Report().Split('\n').Where(l => !l.StartsWith("Transactions:")));

        /// <summary>The window steps "Form control action [value]" (or "Form close"), as a model key.</summary>
        public static string Steps(params string[] steps) => "{steps: [" + string.Join(", ", steps.Select(x => x.Split(new[] { ' ' }, 4)).Select(p =>
            p.Length == 2 ? $"{{form: '{p[0]}', action: '{p[1]}'}}" : $"{{form: '{p[0]}', control: '{p[1]}', action: '{p[2]}'{(p.Length > 3 ? $", value: '{p[3]}'" : "")}}}")) + "]}";

        /// <summary>What the host's dialogs showed (TaskDialog writes to standard output) during a run.</summary>
        public static string Shown(System.Func<Autodesk.Revit.UI.Result> run, out Autodesk.Revit.UI.Result result)
        {
            var was = System.Console.Out;
            var shown = new StringWriter();
            System.Console.SetOut(shown);
            try
            {
                result = run();
            }
            finally
            {
                System.Console.SetOut(was);
            }
            return shown.ToString();
        }

        public static Element El(this Session s, int id) => s.Document.GetElement(new ElementId(id));

        public static List<T> All<T>(this Session s) where T : Element => new FilteredElementCollector(s.Document).OfClass(typeof(T)).Cast<T>().ToList();

        public static double Mm(this Element e, string name) => System.Math.Round(e.LookupParameter(name).AsDouble() * 304.8, 1);
    }
}
