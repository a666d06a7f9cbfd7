// Part of the runner that does the host program's part (not the host): loads a model, starts
// GaldaFen as the host does, runs a command on an STA thread and reports the model after.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;

namespace RevitHost
{
    public static class Host
    {
        /// <summary>A model file's path, or the model's JSON text itself (it starts with '{').</summary>
        public static Session Load(string jsonPathOrText)
        {
            string text = jsonPathOrText.TrimStart().StartsWith("{") ? jsonPathOrText : File.ReadAllText(jsonPathOrText);
            return new Session(JObject.Parse(text));
        }
    }

    public class Session
    {
        private readonly Queue<JObject> steps;

        internal Session(JObject model)
        {
            Document = new Model().Load(model, false);
            UIDocument uidoc = new UIDocument(Document);
            foreach (JToken id in model["openViews"] ?? new JArray())
            {
                uidoc.OpenViews.Add(new ElementId((int)id));
            }
            if (uidoc.OpenViews.Count == 0 && Document.ActiveView != null)
            {
                uidoc.OpenViews.Add(Document.ActiveView.Id);
            }
            uidoc.Selection.Ids = (model["selection"] ?? new JArray()).Select(x => new ElementId((int)x)).ToList();
            foreach (JToken pick in model["picks"] ?? new JArray())
            {
                uidoc.Selection.Picks.Enqueue(Model.ScriptedPick(pick));
            }
            steps = new Queue<JObject>((model["steps"] ?? new JArray()).Cast<JObject>());
            UIApplication = new UIApplication(uidoc);
            CommandData = new ExternalCommandData(UIApplication);
        }

        public Document Document { get; }
        public UIApplication UIApplication { get; }
        public ExternalCommandData CommandData { get; }
        /// <summary>The message the last command gave back through Execute's ref argument.</summary>
        public string Message { get; private set; }

        /// <summary>
        /// Calls OnStartup of the class that GaldaFen.addin names (GaldaFen.ToolBoxTAP), as the host
        /// does, and says in one line what came of it.
        /// Under Mono the ribbon's icons need WPF's PresentationCore, which is missing, so no ribbon
        /// is built and the commands find no panels.
        /// </summary>
        public string Startup()
        {
            string line = null;
            Sta(() =>
            {
                try
                {
                    // The host is a WPF program, where the pack: URI scheme of the icons is known.
                    string pack = System.IO.Packaging.PackUriHelper.UriSchemePack;
                    // The host starts the application class that the add-in manifest beside GaldaFen.dll names.
                    string manifest = Path.Combine(Path.GetDirectoryName(new Uri(AddIn().CodeBase).LocalPath), "GaldaFen.addin");
                    // Only the manifest's first AddIn entry is read, and its Type attribute is
                    // never checked, whereas the host loads every entry the manifest lists.
                    XElement addIn = XDocument.Load(manifest).Root.Element("AddIn");
                    Assembly assembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(manifest), (string)addIn.Element("Assembly")));
                    IExternalApplication application = (IExternalApplication)Activator.CreateInstance(assembly.GetType((string)addIn.Element("FullClassName"), true));
                    // The stub never calls OnShutdown, unlike the host, which calls it when it
                    // closes.
                    Result result = application.OnStartup(new UIControlledApplication(UIApplication));
                    line = "OnStartup: " + result + ", " + UIApplication.Panels.Count + " panel(s), " + UIApplication.Panels.Sum(p => p.Items.Count) + " button(s)";
                }
                catch (Exception e)
                {
                    UIApplication.Tabs.Clear();
                    UIApplication.Panels.Clear();
                    for (Exception x = e; x != null; x = x.InnerException)
                    {
                        if (x.Message.Contains("PresentationCore") || x.Message.Contains("PresentationFramework") || (x as FileNotFoundException)?.FileName?.Contains("Presentation") == true)
                        {
                            line = "OnStartup: the ribbon's icons need WPF (PresentationCore), which is missing here, so no ribbon was built.";
                            return;
                        }
                    }
                    line = "OnStartup threw " + e.GetType().Name + ": " + e.Message + " (no ribbon was built)";
                }
            });
            return line;
        }

        /// <summary>
        /// Creates the command class and calls its Execute on an STA thread, as the host does.
        /// The model's window steps drive the windows it opens (steps and picks a run uses up are
        /// gone for the next run); an exception that leaves Execute is printed and counts as Failed.
        /// </summary>
        public Result Run(string commandClassFullName)
        {
            Result result = Result.Failed;
            Sta(() =>
            {
                Steps driver = new Steps(steps);
                try
                {
                    // The command class is created without checking its Transaction attribute,
                    // which the host requires on a command class.
                    IExternalCommand command = (IExternalCommand)Activator.CreateInstance(AddIn().GetType(commandClassFullName, true));
                    string message = "";
                    driver.Start();
                    result = command.Execute(CommandData, ref message, new ElementSet());
                    // The message is only stored here; the host shows it to the person when
                    // Execute returns Failed. It is stored only when Execute returns normally.
                    Message = message;
                }
                catch (Exception e)
                {
                    // The host reports an exception that leaves Execute in a dialog; this stub
                    // only prints one line.
                    Console.WriteLine("Execute threw " + e.GetType().Name + ": " + e.Message);
                    result = Result.Failed;
                }
                finally
                {
                    driver.Stop();
                }
            });
            return result;
        }

        private static void Sta(Action action)
        {
            Thread thread = new Thread(() => action());
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        /// <summary>GaldaFen.dll beside the runner, as the host loads an add-in from its path.</summary>
        private static Assembly AddIn()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GaldaFen.dll");
            return File.Exists(path) ? Assembly.LoadFrom(path) : Assembly.Load("GaldaFen");
        }

        private static string Mm(double feet) => (feet * 304.8).ToString("0.#", CultureInfo.InvariantCulture);
        private static string Pt(XYZ p) => p == null ? "none" : "(" + Mm(p.X) + ", " + Mm(p.Y) + ", " + Mm(p.Z) + ")";
        private static string Dir(XYZ v) => string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", v.X, v.Y, v.Z);

        private static string Value(Parameter p)
        {
            switch (p.StorageType)
            {
                case StorageType.String:
                    return "\"" + p.AsString() + "\"";
                case StorageType.ElementId:
                    return "[" + p.AsElementId() + "] " + p.AsValueString();
                default:
                    return p.AsValueString() + (p.Mm ? " mm" : "");
            }
        }

        /// <summary>The model as it is now, in millimetres, as the runner prints it after a command.</summary>
        public string Report()
        {
            StringBuilder s = new StringBuilder();
            Document doc = Document;
            UIDocument uidoc = UIApplication.ActiveUIDocument;
            s.AppendLine("Document \"" + doc.Title + "\"");
            foreach (Element e in doc.Elements.Values.Where(x => !(x is ParameterElement)))
            {
                s.Append("  [" + e.Id + "] " + e.GetType().Name + (e.Category != null ? " " + e.Category.Name : "") + " \"" + e.Name + "\"");
                if (e.GetTypeId() != ElementId.InvalidElementId)
                {
                    s.Append(" type " + e.GetTypeId());
                }
                if (e is Level level)
                {
                    s.Append(" elevation " + Mm(level.Elevation) + " mm");
                }
                if (e is MEPCurve curve)
                {
                    s.Append(" level " + (curve.ReferenceLevel?.Name ?? "none") + ", offset " + Mm(curve.LevelOffset) + " mm, length " + Mm(curve.Curve.Length) + " mm");
                }
                if ((e as FamilyInstance)?.MEPModel is MechanicalFitting fitting)
                {
                    s.Append(" part " + fitting.PartType);
                }
                if (e is RevitLinkInstance link)
                {
                    s.Append(" document " + (link.GetLinkDocument() != null ? "\"" + link.GetLinkDocument().Title + "\"" : "not loaded") + " at " + Pt(link.Transform.Origin));
                }
                if (e is View view)
                {
                    s.Append(" " + view.ViewType + (view.IsTemplate ? " template" : "") + (doc.ActiveView == view ? " (active)" : ""));
                }
                s.AppendLine();
                if (e.Location is LocationCurve lc)
                {
                    s.AppendLine("      curve " + Pt(lc.Curve.GetEndPoint(0)) + " - " + Pt(lc.Curve.GetEndPoint(1)));
                }
                if (e.Location is LocationPoint lp)
                {
                    s.AppendLine("      point " + Pt(lp.Point));
                }
                if (e.Box != null)
                {
                    s.AppendLine("      box " + Pt(e.Box.Min) + " - " + Pt(e.Box.Max));
                }
                foreach (Connector c in e.AllConnectors)
                {
                    s.AppendLine("      connector " + c.Id + " " + c.ConnectorType + " " + c.Shape + " at " + Pt(c.Origin) + " facing " + Dir(c.CoordinateSystem.BasisZ) + ": "
                        + (c.Refs.Count == 0 ? "free" : "joined to " + string.Join(", ", c.Refs.Select(r => "[" + r.Owner.Id + "] connector " + r.Id))));
                }
                List<Parameter> shown = e.Params.Where(p => p.Id.IntegerValue > MEPCurve.LengthId || p.Id.IntegerValue < MEPCurve.OffsetId).ToList();
                if (shown.Count > 0)
                {
                    s.AppendLine("      params: " + string.Join("; ", shown.Select(p => p.Definition.Name + " = " + Value(p))));
                }
                if (e is View3D view3D)
                {
                    BoundingBoxXYZ box = view3D.SectionBox;
                    ViewOrientation3D o = view3D.Orientation;
                    s.AppendLine("      section box " + Pt(box.Min) + " - " + Pt(box.Max) + (box.Transform.IsIdentity ? "" : " placed at " + Pt(box.Transform.Origin) + " with X " + Dir(box.Transform.BasisX) + " Y " + Dir(box.Transform.BasisY)));
                    s.AppendLine("      orientation eye " + Pt(o.EyePosition) + " up " + Dir(o.UpDirection) + " forward " + Dir(o.ForwardDirection));
                }
                if (e is ViewSchedule schedule)
                {
                    s.AppendLine("      columns " + string.Join(", ", schedule.Headings.Select((h, i) => h + " [" + schedule.Fields[i] + "]")) + "; rows " + string.Join(", ", schedule.Rows));
                }
            }
            s.AppendLine("Joined geometry: " + (doc.Joins.Count == 0 ? "none" : string.Join(", ", doc.Joins.Select(p => "[" + p[0].Id + "]+[" + p[1].Id + "]"))));
            s.AppendLine("Active view: " + (doc.ActiveView == null ? "none" : "[" + doc.ActiveView.Id + "] \"" + doc.ActiveView.Name + "\"") + "; open views: " + string.Join(", ", uidoc.OpenViews));
            s.AppendLine("Selection: " + (uidoc.Selection.Ids.Count == 0 ? "none" : string.Join(", ", uidoc.Selection.Ids)));
            s.AppendLine("Zoom: " + (uidoc.Zoom == null ? "none" : "view [" + uidoc.ZoomView + "] " + Pt(uidoc.Zoom[0]) + " - " + Pt(uidoc.Zoom[1])));
            s.AppendLine("Transactions: " + (doc.Log.Count == 0 ? "none" : string.Join(", ", doc.Log)));
            s.AppendLine("Ribbon: " + (UIApplication.Panels.Count == 0 ? "none" : string.Join("; ", UIApplication.Panels.Select(p => p.Tab + "/" + p.Name + (p.Enabled ? "" : " (disabled)") + ": " + string.Join(", ", p.Items.Select(i => i.Name + " -> " + (i as PushButtonData)?.ClassName))))));
            return s.ToString();
        }
    }
}
