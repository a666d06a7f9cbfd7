/*
 * Runs a small Windows Forms window as a Revit command for cutting pipes into fixed-length pieces
 * joined by unions and for re-spacing those unions. Execute disables the ToolBox ribbon panels,
 * runs a second instance of the form in its own message loop, and re-enables the panels when the
 * form closes. Split picks pipes by rectangle and cuts each one longer than the pipe length. Move
 * picks the end pipe of a run, walks the run and moves its unions, optionally deleting unions and
 * cutting again. Each button works in its own transaction, reading lengths in millimetres from the
 * text boxes and the pipe type filter from the combo box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Attributes;

namespace GaldaFen.MEP.Split_F
{
    [Transaction(TransactionMode.Manual)]
    public partial class SplitByFormmini : System.Windows.Forms.Form, IExternalCommand
    {
        /// <summary>
        /// Set only by the commandData constructor; the parameterless one leaves them null.
        /// </summary>
        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        public Document doc { get; set; }
        public Result r { get; set; }

        /// <summary>
        /// Revit creates the command through this constructor; it builds the window but no
        /// document, and Execute does not show this instance.
        /// </summary>
        public SplitByFormmini()
        {
            InitializeComponent();
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            // Without a control box the title bar has no close button, so the Close button is the
            // way to end the window.
            ControlBox = false;
        }
        /// <summary>
        /// Builds the working window: the pipe type list gets All Pipe Types followed by each
        /// PipeType name in the document, the defaults are 6000 mm pipe and 300 mm spool, and the
        /// digit-only key filter is hooked up.
        /// </summary>
        public SplitByFormmini(ExternalCommandData commandData)
        {
            InitializeComponent();
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            app = commandData.Application;
            uidoc = app.ActiveUIDocument;
            doc = uidoc.Document;

            PT.Items.Add("All Pipe Types");
            foreach (var item in (new FilteredElementCollector(doc).OfClass(typeof(PipeType))).ToElements().ToList())
            {
                PT.Items.Add(item.Name);
            }
            PT.SelectedIndex = 0;
            TBSMAX.Text = "300";
            TBPMAX.Text = "6000";
            TBSMAX.KeyPress += new KeyPressEventHandler(textboxNumberic_KeyPress);
            TBPMAX.KeyPress += new KeyPressEventHandler(textboxNumberic_KeyPress);

        }


        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The ToolBox panels stay disabled while the window is open, so their commands cannot
            // start meanwhile.
            commandData.Application.GetRibbonPanels("ToolBox").ForEach(x => x.Enabled = false);
            
            // Application.Run blocks in a message loop until this second form closes, so the
            // button handlers run while Execute is still on the stack.
            ApplicationContext appContext = new ApplicationContext(new SplitByFormmini(commandData));
            Application.Run(appContext);
            appContext.ExitThread();
            commandData.Application.GetRibbonPanels("ToolBox").ForEach(x => x.Enabled = true);
            
            return r;
        }
        public void Move_Click(object sender, EventArgs e)
        {
            r = Result.Succeeded;
            using (Transaction t = new Transaction(doc, "MoveSplit"))
            {
                // The pick happens inside the open transaction. On Esc, leaving the block disposes
                // the uncommitted transaction, which rolls it back.
                t.Start();
                Reference reference;
                try
                {
                    reference = uidoc.Selection.PickObject(ObjectType.Element, new SplitBy.PSelectionFilter(), "Pick First Pipe");
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    return;
                }


                Element pip0 = doc.GetElement(reference.ElementId);

                // Only a pipe with one pipe-or-union neighbour can start the walk; otherwise a
                // warning shows and the still-empty transaction is committed.
                if (SplitBy.Neighbours(pip0).Count != 1)
                {
                    TaskDialog.Show("Warning", "Select First Pipe of Splitted Pipes Sequence");
                    t.Commit();
                    Show();
                    
                    return;
                }
                List<Element> els = SplitBy.AllEl(new List<Element> { pip0 });
                ElementId ptype = pip0.GetTypeId();

                string pipetype = (doc.GetElement(ptype) as ElementType).Name;
                // An empty box (backspace gets through the key filter) ends the click with a
                // warning, and the transaction rolls back. Values are millimetres.
                if (!double.TryParse(TBPMAX.Text, out double p) || !double.TryParse(TBSMAX.Text, out double s))
                {
                    TaskDialog.Show("Warning", "Please Enter Pipe and Spool Lengths");
                    return;
                }
                // Moves only when the combo box shows All Pipe Types or the picked pipe's type
                // name.
                if ((PT.SelectedItem as string == "All Pipe Types") || (PT.SelectedItem as string) == pipetype)
                {
                    SplitBy.MoveUnions(doc, els, p, s);
                    if (Modify.Checked)
                    {
                        // Deletions change the connections, so the run is walked again from pip0
                        // and only its last pipe is cut with CutCurves.
                        SplitBy.DeleteUnions(doc, els, s);
                        List<Element> els0 = SplitBy.AllEl(new List<Element> { pip0 });
                        Element pip1 = els0.Where(ex => ex.Category.Name == "Pipes").Last();
                        SplitBy.CutCurves(doc, pip1, p, s);
                    }

                }
                r = Result.Succeeded;
                t.Commit();
            }
        }

        /// <summary>
        /// Rectangle-selects pipes and cuts each matching one longer than p, all in one
        /// transaction, so undo reverses the whole batch.
        /// </summary>
        private void Split_Click(object sender, EventArgs e)
        {
            r = Result.Succeeded;
            using (Transaction t = new Transaction(doc, "MoveSplit"))
            {
                t.Start();
                List<Element> pickedEl;
                try
                {
                    pickedEl = uidoc.Selection.PickElementsByRectangle(new SplitBy.PSelectionFilter(), "Please Select Pipe").ToList();
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    // Cancelling the rectangle leaves the empty transaction to roll back when it
                    // is disposed.
                    return;
                }
                foreach (Element e1 in pickedEl)
                {
                    ElementId ptype = e1.GetTypeId();
                    string pipetype = (doc.GetElement(ptype) as ElementType).Name;
                    double plength = UnitUtils.ConvertFromInternalUnits(e1.LookupParameter("Length").AsDouble(), DisplayUnitType.DUT_MILLIMETERS);
                    // Parsed inside the loop, but the text cannot change meanwhile, so an empty
                    // box fails on the first pipe before anything is cut, and the transaction
                    // rolls back.
                    if (!double.TryParse(TBPMAX.Text, out double p) || !double.TryParse(TBSMAX.Text, out double s))
                    {
                        TaskDialog.Show("Warning", "Please Enter Pipe and Spool Lengths");
                        return;
                    }
                    if ((PT.SelectedItem as string == "All Pipe Types") || ((PT.SelectedItem as string) == pipetype))
                    {
                        // plength is not rounded here, unlike in CutCurves: 6000.04 passes this
                        // test against 6000, and CutCurves then rounds it to 6000.0 and does
                        // nothing.
                        if (plength > p)
                        {
                            SplitBy.CutCurves(doc, e1, p, s);


                            r = Result.Succeeded;
                        }


                    }


                }
                t.Commit();

            }
        }


        private void Close_Click(object sender, EventArgs e)
        {
            // Closing the form ends the message loop started in Execute, which then re-enables the
            // ribbon panels.
            base.Close();
        }
        /// <summary>
        /// Suppresses every typed key except digits and backspace; with MaxLength 4, typed values
        /// are whole numbers up to 9999.
        /// </summary>
        private void textboxNumberic_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !char.IsDigit(e.KeyChar) && !((e.KeyChar == (char)Keys.Back));
        }
    }
}
