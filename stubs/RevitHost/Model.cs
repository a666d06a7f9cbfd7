// Part of the runner that does the host program's part (not the host): builds the stand-in
// documents from the model file. Every length and coordinate in the file is in millimetres;
// directions and normals have no unit. The format is described in stubs/README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;
using Newtonsoft.Json.Linq;

namespace RevitHost
{
    internal class Model
    {
        /// <summary>Built-in parameter ids by name, the same in the host and its links.</summary>
        private readonly Dictionary<string, int> builtIns = new Dictionary<string, int>
        {
            { "Length", MEPCurve.LengthId }, { "Reference Level", MEPCurve.LevelId }, { "Offset", MEPCurve.OffsetId }
        };

        internal static XYZ Point(JToken t) => t == null ? null : new XYZ((double)t[0] / 304.8, (double)t[1] / 304.8, (double)t[2] / 304.8);
        internal static XYZ Vector(JToken t) => t == null ? null : new XYZ((double)t[0], (double)t[1], (double)t[2]);
        private static ElementId Id(JToken t) => new ElementId(t == null ? -1 : (int)t);
        private static List<ElementId> Ids(JToken t) => t?.Select(x => new ElementId((int)x)).ToList();
        private static IEnumerable<JObject> Items(JObject j, string key) => j[key]?.Cast<JObject>() ?? Enumerable.Empty<JObject>();
        private static T Parse<T>(JToken t, T otherwise) where T : struct => t == null ? otherwise : (T)Enum.Parse(typeof(T), (string)t, true);

        /// <summary>origin (mm) and angle (degrees about Z): the rotation, then the move.</summary>
        private static Transform Placement(JObject j) => Transform.CreateTranslation(Point(j["origin"]) ?? XYZ.Zero).Multiply(Transform.CreateRotation(XYZ.BasisZ, ((double?)j["angle"] ?? 0) * Math.PI / 180));

        internal Document Load(JObject j, bool isLinked)
        {
            Document doc = new Document((string)j["title"] ?? "Model", isLinked);
            List<KeyValuePair<Element, JToken>> parameters = new List<KeyValuePair<Element, JToken>>();
            foreach (JObject c in Items(j, "categories"))
            {
                // A category's id here depends on its place in the file's category list, whereas
                // the host's built-in categories keep fixed ids.
                doc.Settings.Categories.List.Add(new Category((string)c["name"], new ElementId(-2000000 - doc.Settings.Categories.List.Count), Parse(c["type"], CategoryType.Model), (bool?)c["allowsBound"] ?? true));
            }
            foreach (JObject l in Items(j, "levels"))
            {
                Add(doc, new Level(doc, (int)l["id"]) { Elevation = ((double?)l["elevation"] ?? 0) / 304.8 }, l, parameters);
            }
            foreach (JObject t in Items(j, "types"))
            {
                Add(doc, MakeType(doc, t), t, parameters);
            }
            foreach (JObject e in Items(j, "elements"))
            {
                Add(doc, MakeElement(doc, e), e, parameters);
            }
            foreach (JObject l in Items(j, "links"))
            {
                RevitLinkType type = new RevitLinkType(doc, (int)l["typeId"]) { Status = Parse(l["status"], LinkedFileStatus.Loaded) };
                RevitLinkInstance link = new RevitLinkInstance(doc, (int)l["id"]) { TypeId = type.Id, LinkDocument = Load((JObject)l["document"], true), Transform = Placement(l) };
                type.Name = link.LinkDocument.Title + ".rvt";
                doc.Add(type);
                Add(doc, link, l, parameters);
            }
            List<KeyValuePair<ViewSchedule, JToken>> columns = new List<KeyValuePair<ViewSchedule, JToken>>();
            foreach (JObject v in Items(j, "views"))
            {
                View view = MakeView(doc, v);
                if (view is ViewSchedule schedule)
                {
                    columns.Add(new KeyValuePair<ViewSchedule, JToken>(schedule, v["columns"]));
                }
                Add(doc, view, v, parameters);
            }
            foreach (KeyValuePair<Element, JToken> p in parameters)
            {
                Parameters(doc, p.Key, p.Value);
            }
            foreach (KeyValuePair<ViewSchedule, JToken> c in columns)
            {
                foreach (JToken column in c.Value ?? new JArray())
                {
                    JToken param = column.Type == JTokenType.String ? column : column["param"];
                    c.Key.Headings.Add((string)(column.Type == JTokenType.String ? column : column["heading"] ?? column["param"]));
                    c.Key.Fields.Add(param.Type == JTokenType.Integer ? new ElementId((int)param)
                        : doc.Elements.Values.Select(e => e.LookupParameter((string)param)).FirstOrDefault(x => x != null)?.Id ?? ElementId.InvalidElementId);
                }
            }
            foreach (JToken joint in j["joints"] ?? new JArray())
            {
                FindConnector(doc, joint[0], joint[1]).Attach(FindConnector(doc, joint[2], joint[3]));
            }
            foreach (JToken pair in j["joinedGeometry"] ?? new JArray())
            {
                doc.Joins.Add(new[] { doc.GetElement(Id(pair[0])), doc.GetElement(Id(pair[1])) });
            }
            if (!isLinked)
            {
                doc.ActiveView = j["activeView"] != null ? (View)doc.GetElement(Id(j["activeView"])) : doc.Elements.Values.OfType<View>().FirstOrDefault(v => !v.IsTemplate);
            }
            return doc;
        }

        private static void Add(Document doc, Element e, JObject j, List<KeyValuePair<Element, JToken>> parameters)
        {
            if (j["name"] != null)
            {
                e.Name = (string)j["name"];
            }
            doc.Add(e);
            parameters.Add(new KeyValuePair<Element, JToken>(e, j["params"]));
        }

        private static Connector FindConnector(Document doc, JToken element, JToken id)
        {
            Element e = doc.GetElement(Id(element)) ?? throw new FormatException("joints: no element " + element);
            return e.AllConnectors.FirstOrDefault(c => c.Id == (int)id) ?? throw new FormatException("joints: element " + element + " has no connector " + id);
        }

        private static ElementType MakeType(Document doc, JObject t)
        {
            int id = (int)t["id"];
            ElementType type;
            switch ((string)t["class"] ?? "ElementType")
            {
                case "PipeType":
                    type = new PipeType(doc, id) { Union = t["union"] == null ? null : Id(t["union"]) };
                    break;
                case "DuctType":
                    type = new DuctType(doc, id) { Shape = Parse(t["shape"], ConnectorProfileType.Rectangular) };
                    break;
                case "ViewFamilyType":
                    type = new ViewFamilyType(doc, id) { ViewFamily = Parse(t["viewFamily"], ViewFamily.ThreeDimensional) };
                    break;
                case "ElementType":
                    type = new ElementType(doc, id);
                    break;
                default:
                    throw new FormatException("types: unknown class " + t["class"]);
            }
            type.FamilyName = (string)t["family"] ?? "";
            type.HasPreview = (bool?)t["preview"] ?? true;
            type.Category = t["category"] == null ? null : doc.GetCategory((string)t["category"]);
            return type;
        }

        private static Element MakeElement(Document doc, JObject e)
        {
            int id = (int)e["id"];
            string category = (string)e["category"];
            JToken curve = e["curve"];
            switch ((string)e["class"] ?? (category == "Pipes" ? "Pipe" : category == "Ducts" ? "Duct" : e["connectors"] != null || e["partType"] != null ? "FamilyInstance" : "Element"))
            {
                case "Pipe":
                    Pipe pipe = new Pipe(doc, id);
                    pipe.Build(Id(e["type"]), Id(e["level"]), Point(curve[0]), Point(curve[1]), ConnectorProfileType.Round, doc.GetCategory(category ?? "Pipes"));
                    return pipe;
                case "Duct":
                    Duct duct = new Duct(doc, id);
                    ConnectorProfileType shape = Parse(e["shape"], (doc.GetElement(Id(e["type"])) as DuctType)?.Shape ?? ConnectorProfileType.Rectangular);
                    duct.Build(Id(e["type"]), Id(e["level"]), Point(curve[0]), Point(curve[1]), shape, doc.GetCategory(category ?? "Ducts"));
                    return duct;
            }
            Element element;
            if ((string)e["class"] == "FamilyInstance" || e["connectors"] != null || e["partType"] != null)
            {
                FamilyInstance instance = new FamilyInstance(doc, id);
                MEPModel model = e["partType"] != null ? new MechanicalFitting { PartType = Parse(e["partType"], PartType.Undefined) } : new MEPModel();
                model.ConnectorManager = new ConnectorManager();
                int n = 0;
                foreach (JObject c in e["connectors"] ?? new JArray())
                {
                    n++;
                    model.ConnectorManager.List.Add(new Connector(instance, (int?)c["id"] ?? n, Parse(c["type"], ConnectorType.End), Parse(c["shape"], ConnectorProfileType.Round))
                    {
                        At = Point(c["origin"]),
                        Direction = Vector(c["direction"]) ?? XYZ.BasisZ
                    });
                }
                instance.MEPModel = model;
                element = instance;
            }
            else
            {
                element = new Element(doc, id);
            }
            element.Category = category == null ? null : doc.GetCategory(category);
            element.TypeId = Id(e["type"]);
            if (e["point"] != null)
            {
                element.Location = new LocationPoint { Point = Point(e["point"]) };
            }
            if (curve != null)
            {
                element.Location = new LocationCurve { Curve = new Curve(Point(curve[0]), Point(curve[1])) };
            }
            if (e["box"] != null)
            {
                element.Box = new BoundingBoxXYZ { Min = Point(e["box"][0]), Max = Point(e["box"][1]) };
            }
            return element;
        }

        private static View MakeView(Document doc, JObject v)
        {
            int id = (int)v["id"];
            ViewType viewType = Parse(v["viewType"], ViewType.ThreeD);
            View view = viewType == ViewType.ThreeD ? new View3D(doc, id) : viewType == ViewType.Schedule ? new ViewSchedule(doc, id) : new View(doc, id, viewType);
            view.TypeId = Id(v["type"]);
            view.IsTemplate = (bool?)v["template"] ?? false;
            view.Shows = Ids(v["shows"]);
            if (view is View3D view3D && v["sectionBox"] is JObject box)
            {
                view3D.SectionBox = new BoundingBoxXYZ { Min = Point(box["min"]), Max = Point(box["max"]), Transform = Placement(box) };
            }
            if (view is View3D view3 && v["orientation"] is JObject o)
            {
                view3.Orientation = new ViewOrientation3D(Point(o["eye"]), Vector(o["up"]).Normalize(), Vector(o["forward"]).Normalize());
            }
            if (view is ViewSchedule schedule)
            {
                schedule.Rows.AddRange(Ids(v["rows"]) ?? new List<ElementId>());
            }
            return view;
        }

        /// <summary>
        /// Each parameter: name, value, storage (default String for text, Double for a number),
        /// mm (a length given in millimetres), kind (user, shared or builtin), id (builtin),
        /// guid (shared), readOnly.
        /// </summary>
        private void Parameters(Document doc, Element e, JToken list)
        {
            foreach (JObject p in list ?? new JArray())
            {
                string name = (string)p["name"];
                string kind = (string)p["kind"] ?? "user";
                JToken value = p["value"];
                StorageType storage = Parse(p["storage"], value != null && (value.Type == JTokenType.Integer || value.Type == JTokenType.Float) ? StorageType.Double : StorageType.String);
                bool mm = (bool?)p["mm"] ?? false;
                Guid guid = Guid.Empty;
                ElementId id;
                if (kind == "builtin")
                {
                    if (!builtIns.ContainsKey(name))
                    {
                        // A built-in parameter named without an id takes the next number, counting
                        // down in order of first appearance. Links are loaded by the same Model,
                        // so the number is shared with them, whereas the host gives each built-in
                        // parameter a fixed id.
                        builtIns[name] = (int?)p["id"] ?? -2001 - builtIns.Count;
                    }
                    id = new ElementId((int?)p["id"] ?? builtIns[name]);
                }
                else if (kind == "shared")
                {
                    // Without a guid, the guid is the MD5 hash of the name, so a shared parameter
                    // with the same name gets the same guid in the host document and in every
                    // link.
                    guid = p["guid"] != null ? Guid.Parse((string)p["guid"]) : new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(name)));
                    Guid g = guid;
                    id = (doc.Elements.Values.OfType<SharedParameterElement>().FirstOrDefault(x => x.GuidValue == g) ?? New(doc, new SharedParameterElement(doc, doc.NextId, doc.GetDefinition(kind, name), g))).Id;
                }
                else if (kind == "user")
                {
                    id = (doc.Elements.Values.OfType<ParameterElement>().FirstOrDefault(x => !(x is SharedParameterElement) && x.Name == name) ?? New(doc, new ParameterElement(doc, doc.NextId, doc.GetDefinition(kind, name)))).Id;
                }
                else
                {
                    throw new FormatException("params: unknown kind " + kind);
                }
                object stored = null;
                switch (storage)
                {
                    case StorageType.Double: stored = ((double?)value ?? 0) / (mm ? 304.8 : 1); break;
                    case StorageType.Integer: stored = (int?)value ?? 0; break;
                    case StorageType.String: stored = (string)value; break;
                    case StorageType.ElementId: stored = Id(value); break;
                }
                e.Params.Add(new Parameter(e, doc.GetDefinition(kind, name), id, storage) { Guid = guid, Mm = mm, IsReadOnly = (bool?)p["readOnly"] ?? false, Value = stored });
            }
        }

        private static ParameterElement New(Document doc, ParameterElement e)
        {
            doc.Add(e);
            return e;
        }

        /// <summary>One scripted pick: "esc", {"rectangle": [ids]} or {"element", "link", "point", "normal"}.</summary>
        internal static Pick ScriptedPick(JToken t)
        {
            if (t.Type == JTokenType.String)
            {
                return string.Equals((string)t, "esc", StringComparison.OrdinalIgnoreCase) ? new Pick { Esc = true } : throw new FormatException("picks: unknown entry " + t);
            }
            if (t["rectangle"] != null)
            {
                return new Pick { Rectangle = t["rectangle"].Select(x => (int)x).ToList() };
            }
            return new Pick { Element = (int?)t["element"] ?? -1, Link = (int?)t["link"] ?? -1, Point = Point(t["point"]), Normal = Vector(t["normal"]) };
        }
    }
}
