using System;
using Autodesk.Revit.DB;

namespace GaldaFen.VALRALIN.CopyP_F
{
    /// <summary>
    /// Never shown: building it writes the values that the caller handed over in L1 and L2 for
    /// this click, and clears them.
    /// </summary>
    public class ParCopy : System.Windows.Forms.Form
    {
        /// <summary>
        /// L1 is the source parameter, or null when the typed value CopyP.Val is copied. L2 is the
        /// target parameter, or null when no target is chosen: then nothing is written.
        /// </summary>
        public static DataEx L1 { get; set; }
        public static DataEx L2 { get; set; }

        /// <summary>
        /// For each gathered element, its target (its own or its type's, as L2's kind says) gets
        /// the text of its source (its own or its type's, as L1's kind says). An element lacking
        /// either parameter is skipped, and so is a parameter that refuses the value, such as one
        /// in a linked document. A type target shared by several elements ends with the value of
        /// the last of them.
        /// </summary>
        public ParCopy()
        {
            DataEx From = L1, To = L2;
            L1 = null;
            L2 = null;
            if (To == null)
            {
                return;
            }
            using (Transaction T1 = new Transaction(CopyP.doc, "Copy Parameters"))
            {
                T1.Start();
                foreach (Element El in CopyP.IDS)
                {
                    Parameter Target = To.GetPar(El);
                    if (Target == null)
                    {
                        continue;
                    }
                    string Value = CopyP.Val;
                    if (From != null)
                    {
                        Parameter Source = From.GetPar(El);
                        if (Source == null)
                        {
                            continue;
                        }
                        Value = RtoE_F.RtoE.GetVal(Source);
                    }
                    try
                    {
                        Target.Set(Value);
                    }
                    catch (Exception)
                    {

                    }
                }
                T1.Commit();
            }
        }
    }
}
