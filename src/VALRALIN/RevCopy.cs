using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GaldaFen.VALRALIN
{
    /// <summary>
    /// Never shown: building it loads the parameters of the gathered elements into dataListOut.
    /// </summary>
    public class RevCopy : System.Windows.Forms.Form
    {
        /// <summary>
        /// dataListOut is emptied, then gets one DataEx per parameter name and kind found on the
        /// elements of ids (kinds 1 to 3) and on their types (kinds 4 to 6). A type shared by
        /// several elements is read once, so it gives one entry in NParameterL. The entries are in
        /// name order, as the parameter lists show them: a list with a DataSource cannot sort itself.
        /// </summary>
        public RevCopy(List<Element> ids, List<DataEx> dataListOut)
        {
            dataListOut.Clear();
            Dictionary<string, DataEx> Found = new Dictionary<string, DataEx>();
            List<Element> Types = new List<Element>();
            foreach (Element El in ids)
            {
                Gather(El, 0, Found, dataListOut);
                Element T = El.Document.GetElement(El.GetTypeId());
                if (T != null && !Types.Any(x => x.Id.IntegerValue == T.Id.IntegerValue && x.Document == T.Document))
                {
                    Types.Add(T);
                }
            }
            foreach (Element T in Types)
            {
                Gather(T, 3, Found, dataListOut);
            }
            dataListOut.Sort((a, b) => string.Compare(a.SetName, b.SetName));
        }

        /// <summary>
        /// Adds each parameter of Own to the entry of its name and kind, creating the entry on
        /// first sight. Shift is 0 for an element and 3 for a type. Only the first parameter of a
        /// name and kind is taken from each Own.
        /// </summary>
        private void Gather(Element Own, int Shift, Dictionary<string, DataEx> Found, List<DataEx> dataListOut)
        {
            HashSet<string> Seen = new HashSet<string>();
            foreach (Parameter P in Own.Parameters)
            {
                int Kind = 3;
                if (P.IsShared)
                {
                    Kind = 1;
                }
                else if (P.Id.IntegerValue < 0)
                {
                    Kind = 2;
                }
                Kind += Shift;
                string Key = Kind.ToString() + "#" + P.Definition.Name;
                if (!Seen.Add(Key))
                {
                    continue;
                }
                DataEx D;
                if (!Found.TryGetValue(Key, out D))
                {
                    D = new DataEx();
                    D.Type = Kind;
                    D.ST = P.StorageType;
                    D.SetName = P.Definition.Name;
                    D.NParameterL = new List<Parameter>();
                    Found.Add(Key, D);
                    dataListOut.Add(D);
                }
                D.NParameterL.Add(P);
            }
        }
    }
}
