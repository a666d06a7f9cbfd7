using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Autodesk.Revit.UI;
using OfficeOpenXml;

namespace GaldaFen.VALRALIN.Extr_F
{
    /// <summary>
    /// Never shown: building it writes the .xlsx. Items must be set first.
    /// </summary>
    public class ToEx : System.Windows.Forms.Form
    {
        /// <summary>
        /// The chosen parameters in ParList order, one column each.
        /// </summary>
        public static List<DataEx> Items { get; set; }

        /// <summary>
        /// Row 1 holds the names and each element of BOQForm.IDS gets a row below, in IDS order.
        /// A cell is "" when the element, or its type for a type parameter, lacks the parameter.
        /// </summary>
        public ToEx()
        {
            ExcelPackage package = new ExcelPackage();
            ExcelWorksheet Ws = package.Workbook.Worksheets.Add("BOQ");
            for (int z = 0; z < Items.Count; z++)
            {
                Ws.Cells[1, z + 1].Value = Items[z].SetName;
            }
            for (int x = 0; x < BOQForm.IDS.Count; x++)
            {
                for (int y = 0; y < Items.Count; y++)
                {
                    Ws.Cells[x + 2, y + 1].Value = RtoE_F.RtoE.GetVal(Items[y].GetPar(BOQForm.IDS[x]));
                }
            }
            string docPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string docPath1 = docPath + "/BOQ#" + BOQForm.doc.Title + "#" + ".xlsx";
            FileInfo FI = new FileInfo(docPath1);

            try
            {
                // If the file is open in Excel, Delete throws and the user is asked to close it.
                if (FI.Exists)
                {
                    FI.Delete();
                }
                package.SaveAs(FI);
                Process.Start(new ProcessStartInfo(docPath1));
            }
            catch (Exception)
            {
                TaskDialog.Show("Warning", "Please Close the File");
            }
        }
    }
}
