/*
 * Round-trips the active schedule through Excel. Execute opens a second RtoE instance as a form
 * and blocks until it closes. Its buttons are enabled one after another: Get Revit Data reads one
 * parameter per schedule column for each element in the view. Data To Excel writes those values to
 * a workbook in Documents and opens it. Exiting Excel reads the edited cells back, and Data To
 * Revit writes them into string parameters. State passes between steps through the properties
 * below.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Policy;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace GaldaFen.VALRALIN.RtoE_F
{
    [TransactionAttribute(TransactionMode.Manual)]
    public partial class RtoE : System.Windows.Forms.Form, IExternalCommand
    {
        /// <summary>
        /// Revit creates the command through this constructor before calling Execute; this instance
        /// is never shown.
        /// </summary>
        public RtoE()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the visible form. Every workflow button starts disabled in the designer, and only
        /// Get Revit Data is enabled, and only when the active view is a schedule.
        /// </summary>
        public RtoE(ExternalCommandData commandData)
        {
            InitializeComponent();
            app = commandData.Application;
            uidoc = app.ActiveUIDocument;
            doc = uidoc.Document;
            Autodesk.Revit.DB.View V = doc.ActiveView;
            try
            {
                if (V is ViewSchedule)
                {
                    GetD.Enabled = true;
                }
            }
            catch(Exception)
            {

            }
        }

        public UIApplication app { get; set; }
        public UIDocument uidoc { get; set; }
        /// <summary>
        /// Because this is static, the document is shared by every instance and by the handlers;
        /// each new form overwrites it.
        /// </summary>
        public static Document doc { get; set; }
        public Autodesk.Revit.UI.Result res { get; set; }
        public ViewSchedule VS { get; set; }
        /// <summary>
        /// Arrp, Arri1 and Arri2 are indexed [element row, schedule column] and sized R by C. Arrp
        /// keeps the Parameter objects so edited text goes back to the same parameter.
        /// </summary>
        public Parameter[,] Arrp { get; set; }
        public string[,] Arri1 { get; set; }
        public string[,] Arri2 { get; set; }
        public string[] Head { get; set; }
        public int C { get; set; }
        public int R { get; set; }

        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // The ToolBox panels are disabled so no other add-in command starts while the form's
            // message loop runs. They are re-enabled after the loop ends.
            commandData.Application.GetRibbonPanels("ToolBox").ForEach(x => x.Enabled = false);
            ApplicationContext aC = new ApplicationContext(new RtoE(commandData));
            // Run blocks until the form closes, because ApplicationContext ends its loop when its
            // main form closes.
            System.Windows.Forms.Application.Run(aC); 
            aC.ExitThread();
            commandData.Application.GetRibbonPanels("ToolBox").ForEach(x => x.Enabled = true);
            return res;
        }
        private void GetD_Click(object sender, EventArgs e)
        {
            Autodesk.Revit.DB.View V = doc.ActiveView;
            VS = V as ViewSchedule;
            TableData tD = VS.GetTableData();
            TableSectionData tDSD = tD.GetSectionData(SectionType.Body);
            C = tDSD.NumberOfColumns;
            // Collecting with the schedule view's id gives the elements that view shows, and link
            // instances are dropped. Rows follow collector order, not schedule order.
            List<Element> Els = new FilteredElementCollector(doc, doc.ActiveView.Id).WhereElementIsNotElementType().ToElements().ToList().Where(x => x as RevitLinkInstance == null).ToList();
            R = Els.Count;
            Arrp = new Parameter[Els.Count, C];
            Arri1 = new string[Els.Count, C];
            Head = new string[C];
            for(int i = 0; i < C; i++)
            {
                // Column titles are taken from row 0 of the Body section.
                Head[i] = VS.GetCellText(SectionType.Body, 0, i);
                int j = 0;
                ElementId EiD = Eid(tDSD, i);
                foreach (Element El in Els)
                {
                    // A negative id is a built-in parameter whose enum value equals the id. If the
                    // instance lacks it, the element's type is tried. A parameter found on neither
                    // stays null and exports as an empty string.
                    if(EiD.IntegerValue < 0)
                    {
                        Parameter Par = El.get_Parameter((BuiltInParameter)EiD.IntegerValue);
                        if(Par == null)
                        {
                            Par = doc.GetElement(El.GetTypeId())?.get_Parameter((BuiltInParameter)EiD.IntegerValue);
                        }
                        Arrp[j, i] = Par;
                        Arri1[j, i] = GetVal(Par);
                        j++;
                    }
                    else if(doc.GetElement(EiD) is SharedParameterElement == false)
                    {
                        Definition Def1 = (doc.GetElement(EiD) as ParameterElement).GetDefinition();
                        Parameter Param = El.get_Parameter(Def1);
                        if(Param == null)
                        {
                            Param = doc.GetElement(El.GetTypeId())?.get_Parameter(Def1);
                        }
                        Arrp[j, i] = Param;
                        Arri1[j, i] = GetVal(Param);
                        j++;
                    }
                    else
                    {
                        Guid Paramguid = (doc.GetElement(EiD) as SharedParameterElement).GuidValue;
                        Parameter Param = El.get_Parameter(Paramguid);
                        // Besides a missing instance parameter, a parameter owned by another
                        // element also triggers the fallback to the type.
                        if(Param == null || Param.Element.Id.IntegerValue != El.Id.IntegerValue)
                        {
                            Param = doc.GetElement(El.GetTypeId())?.get_Parameter(Paramguid);
                        }
                        Arrp[j, i] = Param;
                        Arri1[j, i] = GetVal(Param);
                        j++;
                    }
                }
            }
            TEX.Enabled = true;
        }
        /// <summary>
        /// Scans body rows 1 through NumberOfRows - 1 of column j and returns the first parameter
        /// id other than -1. For example, if row 1 gives -1 and row 2 gives 123, it returns 123. If
        /// no row has one, -1 is returned, and GetD_Click treats it as a built-in id.
        /// </summary>
        public ElementId Eid(TableSectionData t1, int j)
        {
            ElementId E1 = ElementId.InvalidElementId;

            for (int I = 0; I < t1.NumberOfRows - 1; I++)
            {
                if(E1.IntegerValue == -1)
                {
                    E1 = t1.GetCellParamId(1 + I, j);
                    if(E1.IntegerValue != -1)
                    {
                        break;
                    }
                }
            }
            return E1;
        }

        private void TEX_Click(object sender, EventArgs e)
        {
            ExcelPackage package = new ExcelPackage();
            ExcelWorksheet Ws = package.Workbook.Worksheets.Add("SCH");
            for (int x = 0; x < R; x++)
            {
                for (int y = 0; y < C; y++)
                {
                    // Row 1 holds the headers and EPPlus cells are 1-based, so element x, column y
                    // lands at (x + 2, y + 1).
                    Ws.Cells[x + 2, y + 1].Value = Arri1[x, y];
                }
            }
            for (int z = 0; z < C; z++)
            {
                Ws.Cells[1, z + 1].Value = Head[z];
            }
            string docPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // The file name joins the document title and schedule name; F_Changed rebuilds the
            // same path to read the file back.
            string docPath1 = docPath + "/SCH#" + doc.Title + "#" + VS.Name + "#" + ".xlsx";
            FileInfo FI = new FileInfo(docPath1);

            try
            {
                if (FI.Exists)
                {
                    // An existing file is deleted first. If it is still open elsewhere, the delete
                    // or save throws and the warning below is shown.
                    FI.Delete();
                }
                package.SaveAs(FI);
                Process process = Process.Start(new ProcessStartInfo(docPath1));
                process.SynchronizingObject = this;
                process.EnableRaisingEvents = true;
                // Exited fires when the process started for the file ends, and only then are the
                // edits read back.
                process.Exited += new EventHandler(F_Changed);
            }
            catch (Exception)
            {
                TaskDialog.Show("Warning", "Please Close the File");
            }
            package.Dispose();
        }
        /// <summary>
        /// Exited is raised on the form's thread through SynchronizingObject. Once the form is
        /// closed it comes on a worker thread, and the edits are not read back.
        /// </summary>
        public void F_Changed(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            string docPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            FileInfo FI = new FileInfo(docPath + "/SCH#" + doc.Title + "#" + VS.Name + "#" + ".xlsx");
            ExcelPackage package = new ExcelPackage(FI);
            ExcelWorksheet ws1 = package.Workbook.Worksheets[1];
            Arri2 = new string[R, C];
            for(int i = 0; i < R; i++)
            {
                for (int j = 0; j < C; j++)
                {
                    // Text gives the cell's displayed text. Reading uses the same +2/+1 offsets as
                    // the write, so each value returns to its element and column.
                    Arri2[i, j] = ws1.Cells[i + 2, j + 1].Text;
                }
            }
            package.Dispose();
            // The workbook is deleted once read, so the next export starts from a fresh file.
            FI.Delete();
            this.Invoke(new MethodInvoker(() => TR.Enabled = true));
        }

        /// <summary>
        /// Writes back only parameters with string storage, so edited numbers, lengths or ids are
        /// ignored. A Set that throws, such as on a read-only parameter, is skipped and the rest
        /// still apply, all in one transaction.
        /// </summary>
        private void TR_Click(object sender, EventArgs e)
        {
            using(Transaction T1 = new Transaction(doc, "Copy to Revit"))
            {
                T1.Start();
                for(int i = 0; i < R; i++)
                {
                    for (int j = 0; j < C; j++)
                    {
                        if(Arrp[i, j] != null && Arrp[i, j].StorageType == StorageType.String )
                        {
                            try
                            {
                                Arrp[i, j].Set(Arri2[i, j]);
                            }
                            catch(Exception)
                            {

                            }
                        }
                    }
                }
                T1.Commit();
                res = Result.Succeeded;
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            res = Result.Succeeded;
            this.Close();
        }

        /// <summary>
        /// Prefers the raw string. When that is null or empty, as for numeric parameters, the
        /// unit-formatted display text is used instead; a null parameter yields an empty string.
        /// </summary>
        public static string GetVal(Parameter P)
        {
            if(P != null)
            {
                if(string.IsNullOrEmpty(P.AsString()) == false)
                {
                    return P.AsString();
                }
                else
                {
                    return P.AsValueString();
                }
            }
            return "";
        }
    }
}
