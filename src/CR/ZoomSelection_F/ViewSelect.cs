/*
 * Runs a Revit external command that opens a window for gathering host and linked elements, then
 * zooming to them, boxing them in a 3D view, opening a view or selecting them. Helper windows fill
 * the shared static lists and dictionaries; when the user closes one, Filt or PFilt merges the
 * results into IDS, with matching Min and Max corner lists. The up-down control mirrors the
 * element count, and its change event turns the view, zoom and preview controls on or off. Execute
 * must build the window through the commandData constructor, because only that constructor binds
 * the document and creates the lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ComboBox = System.Windows.Forms.ComboBox;
using Form = System.Windows.Forms.Form;
using Point = System.Drawing.Point;
using View = Autodesk.Revit.DB.View;

namespace GaldaFen.CR.ZoomSelection_F;

/// <summary>
/// Manual mode means Revit opens no transaction for the command; button4_Click opens its own.
/// </summary>
[Transaction(TransactionMode.Manual)]
public class ViewSelect : Form, IExternalCommand
{
    private IContainer                  components;
    private ComboBox                    comboBox1;
    private Button                      button2;
    private Button                      button3;
    private Button                      button4;
    private GroupBox                    groupBox2;
    private Button                      button6;
    private NumericUpDown               numericUpDown1;
    private Button                      button1;
    private ComboBox                    comboBox3;
    private Label                       label4;
    private Label                       label3;
    private Button                      button10;
    private Button                      button11;
    private Button                      button12;
    private Button                      button8;
    private Button                      button9;
    private Button button5;
    public  UIApplication               app { get; set; }
    /// <summary>
    /// Static, so every new window replaces the document and the lists that the helper windows and
    /// PreV also receive.
    /// </summary>
    public static UIDocument                   uidoc { get; set; }
    public static Document                     doc { get; set; }
    public Result                       r { get; set; }
    /// <summary>
    /// Max and Min run parallel to IDS: index i in all three belongs to one element, so every add
    /// and remove touches all three at the same index.
    /// </summary>
    public List<XYZ>                    Max { get; set; }
    public List<XYZ>                    Min { get; set; }
    /// <summary>
    /// Elements picked in PSelect or IDSel wait here until PFilt moves them into IDS and empties
    /// this list.
    /// </summary>
    public static List<Element>                PIDS { get; set; }
    public static List<Element>                IDS { get; set; }
    /// <summary>
    /// Keyed by document title, each value a semicolon-joined list of integer element ids, for
    /// example "101;205". Out has the same shape and lists elements to remove.
    /// </summary>
    public static Dictionary<string, string>   Filtered { get; set; }
    public static Dictionary<string, string>   Out { get; set; }
    /// <summary>
    /// Id of the first 3D view family type, used when a new isometric view is made. The document
    /// needs such a type, or reading Id on a null result throws.
    /// </summary>
    public ElementId                    Vid { get; set; }

    /// <summary>
    /// Builds only the controls and leaves the document and the lists unset.
    /// </summary>
    public ViewSelect()
    {
        InitializeComponent();
    }

    public ViewSelect(ExternalCommandData commandData)
    {
        InitializeComponent();
        app = commandData.Application;
        uidoc = app.ActiveUIDocument;
        doc = uidoc.Document;
        PIDS = new List<Element>();
        IDS = new List<Element>();
        Min = new List<XYZ>();
        Max = new List<XYZ>();
        Filtered = new Dictionary<string, string>();
        Out = new Dictionary<string, string>();
        // FirstOrDefault gives null when the document has no 3D view family type.
        var vid = new FilteredElementCollector(doc)
                  .OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
                  .FirstOrDefault(x => x.ViewFamily == ViewFamily.ThreeDimensional);
        Vid = vid.Id;
        // These strings are matched word for word in comboBox3_SelectedIndexChanged and
        // button4_Click, so a change here must be made there too.
        comboBox3.Items.Add("Please Select View Type");
        comboBox3.Items.Add("Floor Plan");
        comboBox3.Items.Add("Ceiling Plan");
        comboBox3.Items.Add("Section");
        comboBox3.Items.Add("3D");
        comboBox3.Items.Add("New 3D");
        // The change handler is attached in InitializeComponent, so this line already runs it, and
        // its placeholder branch keeps the view controls off.
        comboBox3.SelectedIndex = 0;
    }

    /// <summary>
    /// Turns off the ToolBox ribbon panels, shows the window in its own message loop, and blocks
    /// until the window closes. Then it turns the panels back on and returns whatever result a
    /// button handler stored.
    /// </summary>
    public Result Execute(
            ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        commandData.Application.GetRibbonPanels("ToolBox")
                   .ForEach(x => x.Enabled = false);
        var form    = new ViewSelect(commandData);
        var context = new ApplicationContext(form);
        System.Windows.Forms.Application.Run(context);
        context.ExitThread();
        commandData.Application.GetRibbonPanels("ToolBox")
                   .ForEach(x => x.Enabled = true);
        // The window's handlers set its own r.
        return form.r;
    }

    /// <summary>
    /// Opens the filter window without blocking, handing it the document and the two shared
    /// dictionaries to fill.
    /// </summary>
    private void button11_Click(object sender, EventArgs e)
    {
        var f = new Select(this, doc, Filtered, Out);
        f.FormClosed += Select_FormClosed;
        f.Show();
    }

    private void Select_FormClosed(object sender, FormClosedEventArgs e)
    {
        // The merge runs only when the close reason is UserClosing; any other close reason leaves
        // the lists as they are.
        if (e.CloseReason == CloseReason.UserClosing)
        {
            Filt();
            Focus();
        }
    }

    /// <summary>
    /// Adds the ids in Filtered, then removes those in Out. An element is keyed by its integer id
    /// followed by its document title, so id 1234 in "Host" becomes "1234Host"; an element already
    /// present is not added twice.
    /// </summary>
    public void Filt()
    {
        if (Filtered.Count > 0)
        {
            foreach (var x in Filtered)
            {
                // int.Parse throws on an empty or non-numeric part, so every value must be a clean
                // list of ids joined by ";".
                var ids = x.Value.Split(';').ToList().Select(x => int.Parse(x))
                           .ToList().Select(x => new ElementId(x)).ToList();
                var title = x.Key;
                foreach (var y in ids)
                {
                    // A key equal to the host title means host elements. Any other key selects the
                    // first loaded link instance whose name contains that key.
                    if (title == doc.Title)
                    {
                        var systemElement = doc.GetElement(y);
                        // The box is taken in the active view, so it is already in host
                        // coordinates.
                        var bb            = systemElement.get_BoundingBox(doc.ActiveView);
                        // The key list is rebuilt for each id, so ids added earlier in the same
                        // loop count as present.
                        var e = IDS.Select(x => x.Id.IntegerValue.ToString() + x.Document.Title)
                                   .ToList();
                        if (e.IndexOf(systemElement.Id.IntegerValue.ToString() +
                                      systemElement.Document.Title) == -1)
                        {
                            IDS.Add(systemElement);
                            Min.Add(bb.Min);
                            Max.Add(bb.Max);
                            // Each step raises ValueChanged, which turns on the actions that need
                            // elements.
                            numericUpDown1.Value++;
                        }
                    }
                    else
                    {
                        var linColl = new FilteredElementCollector(doc);
                        // Unloaded links have no link document and are skipped; when no loaded
                        // link's name contains the title, the id is dropped without notice.
                        var link = linColl.OfClass(typeof(RevitLinkInstance))
                                          .WhereElementIsNotElementType().ToElements()
                                          .Cast<RevitLinkInstance>().ToList().Where(x =>
                                               x.Name.Contains(title) && x.GetLinkDocument() != null).FirstOrDefault();
                        if (link != null)
                        {
                            var element   = link.GetLinkDocument().GetElement(y);
                            var transform = link.GetTotalTransform();
                            // A host view does not show a linked element, so its model box is
                            // taken, in the link's coordinates. HostBox moves it into host
                            // coordinates before it is stored.
                            var bb        = HostBox(element.get_BoundingBox(null), transform);
                            var id = IDS.Select(x => x.Id.IntegerValue.ToString() +
                                                     x.Document.Title)
                                        .ToList();
                            if (id.IndexOf(element.Id.IntegerValue.ToString() +
                                           element.Document.Title) == -1)
                            {
                                IDS.Add(element);
                                Min.Add(bb.Min);
                                Max.Add(bb.Max);
                                numericUpDown1.Value++;
                            }
                        }
                    }
                }
            }
        }
        // Removal uses the position of the key in IDS, and that same index is cleared from Min and
        // Max so the three lists stay aligned.
        if (Out.Count > 0)
        {
            foreach (var x in Out)
            {
                var ids = x.Value.Split(';').ToList().Select(x => int.Parse(x))
                           .ToList().Select(x => new ElementId(x)).ToList();
                var title = x.Key;
                foreach (var y in ids)
                {
                    if (title == doc.Title)
                    {
                        var systemElement = doc.GetElement(y);
                        var e = IDS.Select(x => x.Id.IntegerValue.ToString() + x.Document.Title)
                                   .ToList();
                        var i = e.IndexOf(systemElement.Id.IntegerValue.ToString() +
                                          systemElement.Document.Title);
                        if (i > -1)
                        {
                            IDS.RemoveAt(i);
                            Min.RemoveAt(i);
                            Max.RemoveAt(i);
                            // When this reaches 0, the change handler resets the window and
                            // empties all three lists.
                            numericUpDown1.Value--;
                        }
                    }
                    else
                    {
                        var linColl = new FilteredElementCollector(doc);
                        var link = linColl.OfClass(typeof(RevitLinkInstance))
                                          .WhereElementIsNotElementType().ToElements()
                                          .Cast<RevitLinkInstance>().ToList().Where(x =>
                                               x.Name.Contains(title) && x.GetLinkDocument() != null).FirstOrDefault();
                        if (link != null)
                        {
                            var element = link.GetLinkDocument().GetElement(y);
                            var id = IDS.Select(x => x.Id.IntegerValue.ToString() +
                                                     x.Document.Title)
                                        .ToList();
                            var i = id.IndexOf(element.Id.IntegerValue.ToString() +
                                               element.Document.Title);
                            if (i > -1)
                            {
                                IDS.RemoveAt(i);
                                Min.RemoveAt(i);
                                Max.RemoveAt(i);
                                numericUpDown1.Value--;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the pick window without blocking; it fills PIDS with Element objects instead of id
    /// strings.
    /// </summary>
    private void button8_Click_1(object sender, EventArgs e)
    {
        var f = new PSelect(this, uidoc, PIDS);
        f.FormClosed += PSelect_FormClosed;
        f.Show();
    }

    private void PSelect_FormClosed(object sender, FormClosedEventArgs e)
    {
        if (e.CloseReason == CloseReason.UserClosing)
        {
            PFilt();
        }
    }

    /// <summary>
    /// The host box of a linked element's box: all eight corners are moved by the link's transform,
    /// so that the box still bounds the element in a rotated link.
    /// </summary>
    private static BoundingBoxXYZ HostBox(BoundingBoxXYZ bb, Transform transform)
    {
        // Builds the box's eight corners (2 x 2 x 2) in link coordinates and moves each one into
        // host coordinates. For example, box (0,0,0)-(2,1,0) turned 90 degrees about Z gives
        // corners (0,0), (0,2), (-1,0) and (-1,2), so the result is (-1,0,0)-(0,2,0).
        var c = new[] { bb.Min.X, bb.Max.X }.SelectMany(x => new[] { bb.Min.Y, bb.Max.Y }.SelectMany(y =>
                    new[] { bb.Min.Z, bb.Max.Z }.Select(z => transform.OfPoint(new XYZ(x, y, z))))).ToList();
        return new BoundingBoxXYZ
        {
            Min = new XYZ(c.Min(p => p.X), c.Min(p => p.Y), c.Min(p => p.Z)),
            Max = new XYZ(c.Max(p => p.X), c.Max(p => p.Y), c.Max(p => p.Z)),
        };
    }

    /// <summary>
    /// Works like the adding half of Filt, but starts from Element objects grouped by their
    /// document's title. Linked elements still need a loaded link whose name contains that title,
    /// or they are skipped.
    /// </summary>
    public void PFilt()
    {
        var c = PIDS.GroupBy(x => x.Document.Title).ToList();
        foreach (var i in c)
        {
            var title = i.Key;
            foreach (var x in i)
            {
                if (title == doc.Title)
                {
                    var bb = x.get_BoundingBox(doc.ActiveView);
                    var e  = IDS
                            .Select(x => x.Id.IntegerValue.ToString() + x.Document.Title)
                            .ToList();
                    if (e.IndexOf(x.Id.IntegerValue.ToString() + x.Document.Title) == -1)
                    {
                        IDS.Add(x);
                        Min.Add(bb.Min);
                        Max.Add(bb.Max);
                        numericUpDown1.Value++;
                    }
                }
                else
                {
                    var linColl = new FilteredElementCollector(doc);
                    var link = linColl.OfClass(typeof(RevitLinkInstance))
                                      .WhereElementIsNotElementType().ToElements()
                                      .Cast<RevitLinkInstance>().ToList().Where(x =>
                                           x.Name.Contains(title) && x.GetLinkDocument() != null).FirstOrDefault();
                    if (link != null)
                    {
                        var transform = link.GetTotalTransform();
                        // The element already belongs to the link document, so only its model box
                        // in link coordinates is read and then moved into host coordinates.
                        var bb        = HostBox(x.get_BoundingBox(null), transform);
                        var e = IDS.Select(x => x.Id.IntegerValue.ToString() +
                                                x.Document.Title)
                                   .ToList();
                        if (e.IndexOf(x.Id.IntegerValue.ToString() + x.Document.Title) == -1)
                        {
                            IDS.Add(x);
                            Min.Add(bb.Min);
                            Max.Add(bb.Max);
                            numericUpDown1.Value++;
                        }
                    }
                }
            }
        }
        // Emptied so that the next pick or id window starts fresh; any elements skipped above are
        // dropped.
        PIDS.Clear();
    }

    private void numericUpDown1_ValueChanged(object sender, EventArgs e)
    {
        // When the count falls below 1, every action is disabled, the view type goes back to its
        // placeholder (so choosing a type again fires its event) and the three lists are emptied.
        if (numericUpDown1.Value < 1)
        {
            comboBox3.SelectedIndex = 0;
            button6.Enabled       = false;
            comboBox1.Enabled     = false;
            comboBox3.Enabled     = false;
            button4.Enabled       = false;
            button2.Enabled       = false;
            button10.Enabled      = false;
            button5.Enabled       = false;
            IDS.Clear();
            Min.Clear();
            Max.Clear();
        }
        else
        {
            // The view list, Open, Zoom and View in 3D stay off until a view type is chosen.
            button6.Enabled   = true;
            comboBox3.Enabled = true;
            button5.Enabled   = true;
        }
    }

    /// <summary>
    /// Clears the lists first, then sets the count to 0. That raises ValueChanged only if the count
    /// was not already 0, and that handler also resets the view type and turns off Preview.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
        button6.Enabled            = false;
        comboBox1.Enabled          = false;
        comboBox3.Enabled          = false;
        button4.Enabled            = false;
        button2.Enabled            = false;
        button10.Enabled           = false;
        IDS.Clear();
        Min.Clear();
        Max.Clear();
        numericUpDown1.Value = 0;
    }

    /// <summary>
    /// The id window fills PIDS as well, so it reuses the pick window's close handler and merges
    /// through PFilt.
    /// </summary>
    private void button9_Click(object sender, EventArgs e)
    {
        var f = new IDSel(this, doc, PIDS);
        f.FormClosed += PSelect_FormClosed;
        f.Show();
    }

    /// <summary>
    /// Rebuilds the list of non-template views on every change; elements that are not views make
    /// the cast give null and are skipped through the catch. Each plan, section or 3D choice loads
    /// only views of that type, and only "3D" also turns on View in 3D.
    /// </summary>
    private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
    {
        var views = new List<View>();
        var coll  = new FilteredElementCollector(doc);
        foreach (var i in coll.OfClass(typeof(View)).WhereElementIsNotElementType().ToElements().ToList())
        {
            try
            {
                var ii = i as View;

                if (ii.IsTemplate)
                {
                    continue;
                }
                views.Add(ii);
            }
            catch (Exception)
            {
            }
        }

        if (comboBox3.SelectedItem as string == "Floor Plan")
        {
            comboBox1.DataSource = views.Where(x => x.ViewType == ViewType.FloorPlan)
                                        .ToList();
            comboBox1.DisplayMember = "Name";
            comboBox1.Enabled       = true;
            button10.Enabled        = true;
            button2.Enabled         = true;
        }
        else if (comboBox3.SelectedItem as string == "Ceiling Plan")
        {
            comboBox1.DataSource = views.Where(x => x.ViewType == ViewType.CeilingPlan)
                                        .ToList();
            comboBox1.DisplayMember = "Name";
            comboBox1.Enabled       = true;
            button10.Enabled        = true;
            button2.Enabled         = true;
        }
        else if (comboBox3.SelectedItem as string == "Section")
        {
            comboBox1.DataSource = views.Where(x => x.ViewType == ViewType.Section)
                                        .ToList();
            comboBox1.DisplayMember = "Name";
            comboBox1.Enabled       = true;
            button10.Enabled        = true;
            button2.Enabled         = true;
        }
        else if (comboBox3.SelectedItem as string == "3D")
        {
            comboBox1.DataSource = views.Where(x => x.ViewType == ViewType.ThreeD)
                                        .ToList();
            comboBox1.DisplayMember = "Name";
            comboBox1.Enabled       = true;
            button10.Enabled        = true;
            button2.Enabled         = true;
            button4.Enabled         = true;
        }
        else if (comboBox3.SelectedItem as string == "New 3D")
        {
            // "New 3D" needs no existing view, because button4_Click creates the view itself.
            button4.Enabled    = true;
            comboBox1.Enabled  = false;
            button10.Enabled   = false;
            button2.Enabled    = false;
        }
        else
        {
            // Setting DataSource to null empties the view list when the placeholder is chosen
            // again.
            comboBox1.DataSource = null;
            comboBox1.Enabled    = false;
            button10.Enabled     = false;
            button2.Enabled      = false;
            button4.Enabled      = false;
        }
    }

    /// <summary>
    /// Nothing happens when no view is chosen; otherwise the chosen view is requested and then made
    /// active.
    /// </summary>
    private void button10_Click(object sender, EventArgs e)
    {
        if (comboBox1.SelectedIndex > -1)
        {
            var i = comboBox1.SelectedItem as View;
            uidoc.RequestViewChange(i);
            uidoc.ActiveView = i;
        }
    }

    /// <summary>
    /// Joins all stored boxes into one: the smallest of each Min coordinate and the largest of each
    /// Max coordinate. For example, (0,0,0)-(1,1,1) and (2,-1,0)-(3,0,4) give (0,-1,0)-(3,1,4).
    /// Only the open view showing the active view is zoomed, and the window then closes with
    /// success.
    /// </summary>
    private void button2_Click(object sender, EventArgs e)
    {
        if (Max.Count > 0 || Min.Count == Max.Count)
        {
            var x1p1 = Min.Select(x => x.X).Min();
            var y1p1 = Min.Select(x => x.Y).Min();
            var z1p1 = Min.Select(x => x.Z).Min();
            var x2p1 = Max.Select(x => x.X).Max();
            var y2p1 = Max.Select(x => x.Y).Max();
            var z2p1 = Max.Select(x => x.Z).Max();
            var p1   = new XYZ(x1p1, y1p1, z1p1);
            var p2   = new XYZ(x2p1, y2p1, z2p1);
            var opentViews = uidoc.GetOpenUIViews();
            foreach (var i in opentViews)
            {
                if (i.ViewId == doc.ActiveView.Id)
                {
                    i.ZoomAndCenterRectangle(p1, p2);
                }
            }
        }
        r = Result.Succeeded;
        Close();
    }

    private void button4_Click(object sender, EventArgs e)
    {
        if (Max.Count > 0 || Min.Count == Max.Count)
        {
            var x1p1 = Min.Select(x => x.X).Min();
            var y1p1 = Min.Select(x => x.Y).Min();
            var z1p1 = Min.Select(x => x.Z).Min();
            var x2p1 = Max.Select(x => x.X).Max();
            var y2p1 = Max.Select(x => x.Y).Max();
            var z2p1 = Max.Select(x => x.Z).Max();
            var p1   = new XYZ(x1p1, y1p1, z1p1);
            var p2   = new XYZ(x2p1, y2p1, z2p1);
            // The union box becomes the section box for the chosen 3D view.
            var bb = new BoundingBoxXYZ
            {
                Min = p1,
                Max = p2,
            };
            // Leaving this block without Commit lets the transaction's disposal roll back its
            // changes, for example after an exception.
            using (var t = new Transaction(doc, "Linked Element View"))
            {
                try
                {
                    t.Start();
                    if (comboBox3.SelectedItem as string == "New 3D")
                    {
                        // A new isometric view is made from Vid and cropped to the box; the switch
                        // to it happens only after the commit.
                        var v3D = View3D.CreateIsometric(doc, Vid);
                        v3D.SetSectionBox(bb);
                        t.Commit();
                        r = Result.Succeeded;
                        uidoc.RequestViewChange(v3D);
                        uidoc.ActiveView = v3D;
                    }
                    else if (doc.ActiveView.ViewType == ViewType.ThreeD)
                    {
                        var cur3D = doc.ActiveView as View3D;
                        cur3D.SetSectionBox(bb);
                        var opentViews = uidoc.GetOpenUIViews();
                        foreach (var i in opentViews)
                        {
                            if (i.ViewId == doc.ActiveView.Id)
                            {
                                i.ZoomAndCenterRectangle(p1, p2);
                            }
                        }
                        t.Commit();
                        r = Result.Succeeded;
                    }
                    else
                    {
                        // Any view that is not 3D gets no change, and the command reports Failed.
                        t.Commit();
                        r = Result.Failed;
                    }
                }
                catch (Exception ex)
                {
                    // The error is shown, the result is Failed, and the window still closes below.
                    TaskDialog.Show("View in 3D", ex.Message);
                    r = Result.Failed;
                }
            }
        }
        Close();
    }

    /// <summary>
    /// Opens one ID window for each document title, passing that document's ids joined by ";", the
    /// same format that Filt parses.
    /// </summary>
    private void button6_Click(object sender, EventArgs e)
    {
        if (IDS.Count > 0)
        {
            var c = IDS.GroupBy(x => x.Document.Title);
            foreach (var item in c.Select(x => x.Key).Distinct().ToList())
            {
                var id = c.Where(x => x.Key == item).First().Select(x => x.Id.IntegerValue)
                          .ToList();
                var idss = string.Join(";", id);
                var frm  = new ID(item, idss);
                frm.Show();
            }
        }
    }

    /// <summary>
    /// Only host elements are selected, because the selection takes ids from the host document;
    /// linked elements are dropped.
    /// </summary>
    private void button12_Click(object sender, EventArgs e)
    {
        var e1 = IDS.Where(x => x.Document.Title == doc.Title).Select(x => x.Id).ToList();
        uidoc.Selection.SetElementIds(e1);
        r = Result.Succeeded;
        Close();
    }

    /// <summary>
    /// Closes with success and changes nothing.
    /// </summary>
    private void button3_Click(object sender, EventArgs e)
    {
        r = Result.Succeeded;
        Close();
    }
    
    /// <summary>
    /// Collects the distinct element types of the stored elements, one list per document. The
    /// static PreV.Els is set before the preview window is built.
    /// </summary>
    private void button5_Click(object sender, EventArgs e)
    {
        var d = new Dictionary<Document, List<ElementType>>();
        foreach (var group in IDS.GroupBy(x => x.Document))
        {
            var types = group.Select(x => x.GetTypeId().IntegerValue).Distinct().ToList()
                         .Select(x =>
                                          group.Key
                                             .GetElement(new ElementId(x))
                                      as ElementType)
                         .ToList();
            d.Add(group.Key, types);
        }

        PreV.Els = d;
        var f = new PreV();
        f.Show();
    }

    /// <summary>
    /// Disposes the designer container only on an explicit dispose, then lets the base form release
    /// its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out the controls and attaches the handlers. The view list, the view type list, the
    /// count and most actions start off; the three select buttons, Clear and Select start on.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new ComponentResourceManager(typeof(ViewSelect));
        comboBox1      = new ComboBox();
        button2        = new Button();
        button3        = new Button();
        button4        = new Button();
        groupBox2      = new GroupBox();
        button12       = new Button();
        button10       = new Button();
        label4         = new Label();
        button6        = new Button();
        label3         = new Label();
        comboBox3      = new ComboBox();
        numericUpDown1 = new NumericUpDown();
        button1        = new Button();
        button8        = new Button();
        button11       = new Button();
        button9        = new Button();
        button5        = new Button();
        groupBox2.SuspendLayout();
        ((ISupportInitialize)numericUpDown1).BeginInit();
        SuspendLayout();

        comboBox1.DropDownStyle     = ComboBoxStyle.DropDownList;
        comboBox1.Enabled           = false;
        comboBox1.FormattingEnabled = true;
        comboBox1.Location          = new Point(50, 47);
        comboBox1.Name              = "comboBox1";
        comboBox1.Size              = new Size(303, 21);
        comboBox1.TabIndex          = 0;

        button2.Enabled                 = false;
        button2.Location                = new Point(50, 77);
        button2.Name                    = "button2";
        button2.Size                    = new Size(70, 23);
        button2.TabIndex                = 2;
        button2.Text                    = "Zoom";
        button2.UseVisualStyleBackColor = true;
        button2.Click                  += button2_Click;

        button3.Location                = new Point(368, 73);
        button3.Name                    = "button3";
        button3.Size                    = new Size(60, 24);
        button3.TabIndex                = 3;
        button3.Text                    = "Close";
        button3.UseVisualStyleBackColor = true;
        button3.Click                  += button3_Click;

        button4.Enabled                 = false;
        button4.Location                = new Point(126, 77);
        button4.Name                    = "button4";
        button4.Size                    = new Size(75, 23);
        button4.TabIndex                = 4;
        button4.Text                    = "View in 3D";
        button4.UseVisualStyleBackColor = true;
        button4.Click                  += button4_Click;

        groupBox2.BackColor = SystemColors.Menu;
        groupBox2.Controls.Add(button12);
        groupBox2.Controls.Add(button10);
        groupBox2.Controls.Add(label4);
        groupBox2.Controls.Add(button6);
        groupBox2.Controls.Add(label3);
        groupBox2.Controls.Add(button3);
        groupBox2.Controls.Add(comboBox3);
        groupBox2.Controls.Add(comboBox1);
        groupBox2.Controls.Add(button4);
        groupBox2.Controls.Add(button2);
        groupBox2.Location = new Point(8, 67);
        groupBox2.Name     = "groupBox2";
        groupBox2.Size     = new Size(441, 110);
        groupBox2.TabIndex = 10;
        groupBox2.TabStop  = false;
        groupBox2.Text     = "View";

        button12.Location                = new Point(283, 77);
        button12.Name                    = "button12";
        button12.Size                    = new Size(70, 23);
        button12.TabIndex                = 16;
        button12.Text                    = "Select";
        button12.UseVisualStyleBackColor = true;
        button12.Click                  += button12_Click;

        button10.Enabled                 = false;
        button10.Location                = new Point(368, 16);
        button10.Name                    = "button10";
        button10.Size                    = new Size(60, 52);
        button10.TabIndex                = 15;
        button10.Text                    = "Open";
        button10.UseVisualStyleBackColor = true;
        button10.Click                  += button10_Click;

        label4.AutoSize = true;
        label4.Location = new Point(6, 19);
        label4.Name     = "label4";
        label4.Size     = new Size(35, 13);
        label4.TabIndex = 14;
        label4.Text     = "Type:";

        button6.Enabled                 = false;
        button6.Location                = new Point(207, 77);
        button6.Name                    = "button6";
        button6.Size                    = new Size(70, 23);
        button6.TabIndex                = 11;
        button6.Text                    = "Show ID";
        button6.UseVisualStyleBackColor = true;
        button6.Click                  += button6_Click;

        label3.AutoSize = true;
        label3.Location = new Point(6, 50);
        label3.Name     = "label3";
        label3.Size     = new Size(38, 13);
        label3.TabIndex = 13;
        label3.Text     = "Views:";

        comboBox3.DropDownStyle         = ComboBoxStyle.DropDownList;
        comboBox3.Enabled               = false;
        comboBox3.FormattingEnabled     = true;
        comboBox3.Location              = new Point(50, 16);
        comboBox3.Name                  = "comboBox3";
        comboBox3.Size                  = new Size(303, 21);
        comboBox3.TabIndex              = 0;
        comboBox3.SelectedIndexChanged += comboBox3_SelectedIndexChanged;

        numericUpDown1.Enabled            = false;
        numericUpDown1.Location           = new Point(8, 12);
        numericUpDown1.Maximum            = new decimal(new int[] { 1000000, 0, 0, 0 });
        numericUpDown1.Name               = "numericUpDown1";
        numericUpDown1.ReadOnly           = true;
        numericUpDown1.Size               = new Size(71, 20);
        numericUpDown1.TabIndex           = 12;
        numericUpDown1.TextAlign          = System.Windows.Forms.HorizontalAlignment.Center;
        numericUpDown1.ThousandsSeparator = true;
        numericUpDown1.ValueChanged      += numericUpDown1_ValueChanged;

        button1.Location                = new Point(8, 38);
        button1.Name                    = "button1";
        button1.Size                    = new Size(71, 23);
        button1.TabIndex                = 1;
        button1.Text                    = "Clear";
        button1.UseVisualStyleBackColor = true;
        button1.Click                  += button1_Click;

        button8.BackColor               = SystemColors.ControlLight;
        button8.Location                = new Point(185, 24);
        button8.Name                    = "button8";
        button8.Size                    = new Size(87, 23);
        button8.TabIndex                = 16;
        button8.Text                    = "Pick Select";
        button8.UseVisualStyleBackColor = false;
        button8.Click                  += button8_Click_1;

        button11.BackColor               = SystemColors.ControlLight;
        button11.Location                = new Point(92, 24);
        button11.Name                    = "button11";
        button11.Size                    = new Size(87, 23);
        button11.TabIndex                = 15;
        button11.Text                    = "Filter Select";
        button11.UseVisualStyleBackColor = false;
        button11.Click                  += button11_Click;

        button9.BackColor               = SystemColors.ControlLight;
        button9.Location                = new Point(278, 24);
        button9.Name                    = "button9";
        button9.Size                    = new Size(87, 23);
        button9.TabIndex                = 17;
        button9.Text                    = "ID Select";
        button9.UseVisualStyleBackColor = false;
        button9.Click                  += button9_Click;

        button5.Enabled                 = false;
        button5.Location                = new Point(371, 24);
        button5.Name                    = "button5";
        button5.Size                    = new Size(82, 23);
        button5.TabIndex                = 63;
        button5.Text                    = "Preview";
        button5.UseVisualStyleBackColor = true;
        button5.Click                  += button5_Click;

        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode       = AutoScaleMode.Font;
        ClientSize          = new Size(459, 189);
        ControlBox          = false;
        Controls.Add(button5);
        Controls.Add(button9);
        Controls.Add(button8);
        Controls.Add(button11);
        Controls.Add(numericUpDown1);
        Controls.Add(groupBox2);
        Controls.Add(button1);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Icon            = (Icon)resources.GetObject("$this.Icon");
        KeyPreview      = true;
        MaximizeBox     = false;
        Name            = "ViewSelect";
        Text            = "Element View";
        groupBox2.ResumeLayout(false);
        groupBox2.PerformLayout();
        ((ISupportInitialize)numericUpDown1).EndInit();
        ResumeLayout(false);
    }
}
