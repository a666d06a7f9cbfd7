/*
 * Runs a Revit external command that opens a Windows Forms dialog on its own message loop, with
 * ribbon panels named "ToolBox" disabled until the dialog closes. Elements from the host document
 * and from loaded links are gathered into the static list IDS through three helper forms (Select,
 * PSelect, IDSel). Their results come back through the static collections Filtered, Out and PIDS,
 * and Filt and PFilt merge them into IDS. A read-only counter tracks the size of IDS and enables
 * Load and Preview. After Load, two sets of radio buttons filter DataListOut into a source and a
 * target parameter list. Copy_Click passes the chosen entries to ParCopy through its static L1 and
 * L2. All state is static, so helper forms and every instance share it, and the command
 * constructor resets it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using GaldaFen.CR.ZoomSelection_F;

namespace GaldaFen.VALRALIN.CopyP_F
{
    [Transaction(TransactionMode.Manual)]
    public partial class CopyP : System.Windows.Forms.Form, IExternalCommand
    {
        
        /// <summary>
        /// Mirrors textBox1 on every text change. It is the typed value used when no source
        /// parameter is chosen, and it is empty when the box is cleared.
        /// </summary>
        public static string Val { get; set; }
        /// <summary>
        /// Set only by the command constructor. Like uidoc and doc, it keeps the last command's
        /// context for every instance and helper form.
        /// </summary>
        public static UIApplication app { get; set; }
        public static UIDocument uidoc { get; set; }
        public static Document doc { get; set; }

        /// <summary>
        /// Set to Succeeded by the Close button before the form closes.
        /// </summary>
        public Result r { get; set; }
        /// <summary>
        /// Filled by the PSelect or IDSel form, then merged into IDS and cleared by PFilt. Its
        /// elements may belong to linked documents.
        /// </summary>
        public static List<Element> PIDS{ get; set; }
        /// <summary>
        /// Link instances whose link type reports LinkedFileStatus.Loaded when the command starts.
        /// </summary>
        public static List<RevitLinkInstance> RL { get; set; }

        /// <summary>
        /// Working selection. Two entries count as the same element when their integer id and
        /// document title match, so one id can appear once per document.
        /// </summary>
        public static List<Element> IDS { get; set; }
        public static Dictionary<Document, List<Element>> IDS2 { get; set; }
        /// <summary>
        /// Written by the Select form. The key is a document title and the value is a
        /// semicolon-separated list of integer ids to add to IDS. Out has the same shape and lists
        /// ids to remove.
        /// </summary>
        public static Dictionary<string, string> Filtered { get; set; }
        public static Dictionary<string, string> Out { get; set; }
        /// <summary>
        /// Parameter descriptors filtered by the two combo boxes. Type codes 1 to 3 pair Instance
        /// with Shared, Built In and User Def, and codes 4 to 6 pair Type with the same three.
        /// </summary>
        public static List<DataEx> DataListOut { get; set; }

        /// <summary>
        /// Builds only the controls and leaves the static state untouched.
        /// </summary>
        public CopyP()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Stores the Revit context and replaces every static collection with a new empty one, so
        /// no selection carries over from an earlier run.
        /// </summary>
        public CopyP(ExternalCommandData commandData)
        {
            InitializeComponent();
            app = commandData.Application;
            uidoc = app.ActiveUIDocument;
            doc = uidoc.Document;
            PIDS = new List<Element>();
            RL = new List<RevitLinkInstance>();
            DataListOut = new List<DataEx>();
            IDS = new List<Element>();
            IDS2 = new Dictionary<Document, List<Element>>();
            Filtered = new Dictionary<string, string>();
            Out = new Dictionary<string, string>();

            var LI = new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements().ToList();
            foreach (var x in LI)
            {

                // temp is null when the type is not a RevitLinkType. The resulting exception, or
                // any other thrown while reading the link status, is caught, and that link is left
                // out of RL.
                var temp = doc.GetElement(x.GetTypeId()) as RevitLinkType;
                try
                {
                    if(temp.GetExternalFileReference().GetLinkedFileStatus() == LinkedFileStatus.Loaded)
                    {
                        RL.Add(x as RevitLinkInstance);
                    }

                }
                catch (Exception) { }
                
            }


        }

        /// <summary>
        /// The Revit-created instance only hosts the command. The dialog is a second instance built
        /// from commandData, so the statics are set before any control is used.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            commandData.Application.GetRibbonPanels("ToolBox").ForEach(x => x.Enabled = false);
            ApplicationContext ctx = new ApplicationContext(new CopyP(commandData));
            // Blocks until the context's main form closes. Only then are the ToolBox panels
            // re-enabled, so they stay off for the whole dialog session.
            System.Windows.Forms.Application.Run(ctx);
            ctx.ExitThread();
            commandData.Application.GetRibbonPanels("ToolBox").ForEach(x => x.Enabled = true);
            return r;
        }

        /// <summary>
        /// Closing the main form ends the message loop started in Execute.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            r = Result.Succeeded;
            Close();
        }

        /// <summary>
        /// Zeroing the counter also runs numericUpDown1_ValueChanged, which clears IDS again and
        /// disables Load and Preview.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            IDS.Clear();
            numericUpDown1.Value = 0;
        }

        #region Element Selection
        /// <summary>
        /// Opens Select without blocking and shares Filtered and Out with it by reference; Filt
        /// reads them when Select closes.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {

            Select nwFrm = new Select(this, doc, Filtered, Out);

            nwFrm.FormClosed += new FormClosedEventHandler(Select_FormClosed);
            nwFrm.Show();
        }

        void Select_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Merges only when the close reason is UserClosing. Other reasons, such as the owner
            // closing or application exit, leave IDS unchanged.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Filt();

                this.Focus();
            }
        }

        /// <summary>
        /// Applies Filtered first and Out second, so an id listed in both ends up absent from IDS.
        /// Each add or remove moves the counter by one, which keeps numericUpDown1 equal to
        /// IDS.Count.
        /// </summary>
        public void Filt()
        {
            
            
            if (Filtered.Count > 0)
            {
               
                foreach (var q in Filtered)
                {
                    // Parses each part as an integer. "101;202" gives ElementIds 101 and 202,
                    // while an empty part such as the one after a trailing semicolon makes
                    // Int32.Parse throw a FormatException.
                    var ids = q.Value.Split(';').ToList().Select(x => Int32.Parse(x)).ToList().Select(x => new ElementId(x)).ToList();
                    var title = q.Key;
                    foreach (var x in ids)
                    {
                        // A title equal to the host title resolves in the host. Any other title
                        // goes to the first loaded link instance whose Name contains it. This is a
                        // substring match, so "A" also matches a link named "AB". Ids for a title
                        // with no matching link, or missing in its document, are dropped without
                        // notice.
                        if(title == doc.Title)
                        {
                            var temp = doc.GetElement(x);
                            // Builds the duplicate keys: element 101 in a document titled "Host"
                            // becomes "101Host".
                            var stp = IDS.Select(X => X.Id.IntegerValue.ToString() + X.Document.Title).ToList();
                            var dex = temp.Id.IntegerValue;
                            if (stp.IndexOf(dex.ToString() + temp.Document.Title) == -1)
                            {
                                IDS.Add(temp);
                                // Each change raises ValueChanged, which keeps Load and Preview
                                // enabled while the count is at least one.
                                numericUpDown1.Value += 1;
                            }
                        }
                        else
                        {
                            var fl1 = new FilteredElementCollector(doc);
                            var RevitLinkList1 = fl1.OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements().Cast<RevitLinkInstance>().ToList();
                            // Only links with a loaded document qualify, because GetElement is
                            // then called on that document.
                            var Link = RevitLinkList1.Where(l => l.Name.Contains(title) && l.GetLinkDocument() != null).FirstOrDefault();
                            if (Link != null)
                            {

                                var temp = Link.GetLinkDocument().GetElement(x);
                                var stp = IDS.Select(X => X.Id.IntegerValue.ToString() + X.Document.Title).ToList();
                                // Read from x rather than temp, since temp is null when the id
                                // does not exist in the link document; the next check skips that
                                // case.
                                var dex = x.IntegerValue;
                                if (temp != null && stp.IndexOf(dex.ToString() + temp.Document.Title) == -1)
                                {
                                    IDS.Add(temp);
                                    numericUpDown1.Value += 1;
                                }
                            }
                        }
                    }
                }
            }
            // Same title lookup as the add pass, but matching entries are removed instead.
            if(Out.Count > 0)
            {
                foreach (var q in Out)
                {
                    var ids = q.Value.Split(';').ToList().Select(x => Int32.Parse(x)).ToList().Select(x => new ElementId(x)).ToList();
                    var title = q.Key;
                    foreach (var x in ids)
                    {
                        if (title == doc.Title)
                        {
                            var temp = doc.GetElement(x);
                            var stp = IDS.Select(X => X.Id.IntegerValue.ToString() + X.Document.Title).ToList();
                            var dex = temp.Id.IntegerValue;
                            var index = stp.IndexOf(dex.ToString() + temp.Document.Title);
                            if (index > -1)
                            {
                                // The index is valid for IDS because stp was projected from IDS in
                                // the same order just above.
                                IDS.RemoveAt(index);
                                // Reaching zero here runs ValueChanged, which clears IDS and
                                // disables Load and Preview.
                                numericUpDown1.Value -= 1;
                            }
                        }

                        else
                        {
                            var fl1 = new FilteredElementCollector(doc);
                            var RevitLinkList1 = fl1.OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements().Cast<RevitLinkInstance>().ToList();
                            var Link = RevitLinkList1.Where(l => l.Name.Contains(title) && l.GetLinkDocument() != null).FirstOrDefault();
                            if (Link != null)
                            {

                                var temp = Link.GetLinkDocument().GetElement(x);
                                var stp = IDS.Select(X => X.Id.IntegerValue.ToString() + X.Document.Title).ToList();
                                var dex = x.IntegerValue;
                                // A missing element gives -1, so nothing is removed.
                                var index = temp == null ? -1 : stp.IndexOf(dex.ToString() + temp.Document.Title);
                                if (index > -1)
                                {
                                    IDS.RemoveAt(index);
                                    numericUpDown1.Value -= 1;
                                }
                            }
                        }

                    }
                }
            }
            
        }
        #endregion

        /// <summary>
        /// The counter is read-only and changed only in code. Its range is 0 to 1,000,000, and
        /// setting a Value outside that range throws ArgumentOutOfRangeException.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            if (numericUpDown1.Value < 1)
            {
                Load.Enabled = false;
                button6.Enabled = false;
                IDS.Clear();
            }
            else
            {
                Load.Enabled = true;
                button6.Enabled = true;
            }
                
        }

        /// <summary>
        /// Locks Filter Select and Clear, but Pick Select and ID Select stay enabled and can still
        /// add to IDS. It then enables the value box and the source radio buttons.
        /// </summary>
        private void Load_Click(object sender, EventArgs e)
        {
            if (IDS.Count > 0)
            {
                button1.Enabled = false;
                button3.Enabled = false;
                Load.Enabled = false;
                // Receives IDS and DataListOut, the list that the combo handlers later filter.
                RevCopy frm = new RevCopy(IDS, DataListOut);
                frm.Location = this.Location;

                textBox1.Enabled = true;
                IP.Enabled = true;
                TP.Enabled = true;
                Shared.Enabled = true;
                BuiltIn.Enabled = true;
                UserD.Enabled = true;
                Load.Enabled = false;
            }
        }

        /// <summary>
        /// Switches between two modes. With text present, the source radios are disabled and the
        /// target radios enabled, for copying a typed value. With the box empty, the source radios
        /// come back. Either way every radio is unchecked and both combos are emptied.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            Val = textBox1.Text;
            IP.Checked = false;
            TP.Checked = false;
            BuiltIn.Checked = false;
            UserD.Checked = false;
            Shared.Checked = false;

            IP1.Checked = false;
            TP1.Checked = false;
            BuiltIn1.Checked = false;
            UserD1.Checked = false;
            Shared1.Checked = false;

            // Binding a new empty list empties the combo, so a stale choice cannot survive a mode
            // change.
            PType1.DataSource = new List<string>();
            PType.DataSource = new List<string>();

            if (!string.IsNullOrEmpty(textBox1.Text))
            {
                IP.Enabled = false;
                TP.Enabled = false;
                BuiltIn.Enabled = false;
                UserD.Enabled = false;
                Shared.Enabled = false;

                IP1.Enabled = true;
                TP1.Enabled = true;
                BuiltIn1.Enabled = true;
                UserD1.Enabled = true;
                Shared1.Enabled = true;

            }
            else
            {
                IP.Enabled = true;
                TP.Enabled = true;
                BuiltIn.Enabled = true;
                UserD.Enabled = true;
                Shared.Enabled = true;

                IP1.Enabled = false;
                TP1.Enabled = false;
                BuiltIn1.Enabled = false;
                UserD1.Enabled = false;
                Shared1.Enabled = false;
            }
        }

        /// <summary>
        /// IP and TP share groupBox1. CheckedChanged fires on both check and uncheck, so the source
        /// combo is emptied either way.
        /// </summary>
        private void IP_CheckedChanged(object sender, EventArgs e)
        {
            if (IP.Checked)
            {
                TP.Checked = false;   
            }          
            PType.DataSource = new List<string>();
            // Assigning "" raises TextChanged only when the box held text, and that handler
            // unchecks every radio button.
            textBox1.Text = "";

        }

        private void TP_CheckedChanged(object sender, EventArgs e)
        {
            if (TP.Checked)
            {
                IP.Checked = false;
            }
            PType.DataSource = new List<string>();
        }

        /// <summary>
        /// Shared, BuiltIn and UserD share groupBox2 and act as the second half of the source type
        /// code.
        /// </summary>
        private void Shared_CheckedChanged(object sender, EventArgs e)
        {
            if (Shared.Checked)
            {
                BuiltIn.Checked = false;
                UserD.Checked = false;
            }           
            PType.DataSource = new List<string>();
            textBox1.Text = "";
        }

        private void BuiltIn_CheckedChanged(object sender, EventArgs e)
        {
            if (BuiltIn.Checked)
            {
                Shared.Checked = false;
                UserD.Checked = false;
            }
            PType.DataSource = new List<string>();
        }

        private void UserD_CheckedChanged(object sender, EventArgs e)
        {
            if (UserD.Checked)
            {
                BuiltIn.Checked = false;
                Shared.Checked = false;
            }
            PType.DataSource = new List<string>();
            textBox1.Text = "";
        }



        /// <summary>
        /// The target handlers mirror the source ones but leave textBox1 alone, so a typed value
        /// survives choosing the target kind.
        /// </summary>
        private void IP1_CheckedChanged(object sender, EventArgs e)
        {
            if (IP1.Checked)
            {
                TP1.Checked = false;
            }
            PType1.DataSource = new List<string>();
        }

        private void TP1_CheckedChanged(object sender, EventArgs e)
        {
            if (TP1.Checked)
            {
                IP1.Checked = false;
            }
            PType1.DataSource = new List<string>();
        }

        private void Shared1_CheckedChanged(object sender, EventArgs e)
        {
            if (Shared1.Checked)
            {
                BuiltIn1.Checked = false;
                UserD1.Checked = false;
            }
            PType1.DataSource = new List<string>();
        }

        private void BuiltIn1_CheckedChanged(object sender, EventArgs e)
        {
            if (BuiltIn1.Checked)
            {
                Shared1.Checked = false;
                UserD1.Checked = false;
            }
            PType1.DataSource = new List<string>();
        }

        private void UserD1_CheckedChanged(object sender, EventArgs e)
        {
            if (UserD1.Checked)
            {
                BuiltIn1.Checked = false;
                Shared1.Checked = false;
            }
            PType1.DataSource = new List<string>();
        }

        /// <summary>
        /// Rebuilds the source list on each click from the checked pair. For example, TP with
        /// BuiltIn gives code 5. Entries with StorageType.None or no parameters are left out. With
        /// no complete pair checked, the combo keeps its current contents.
        /// </summary>
        private void PType_MouseClick(object sender, MouseEventArgs e)
        {
            if(IP.Checked==true && Shared.Checked == true)
            {
                PType.DataSource = DataListOut.Where(x => x.Type == 1 && x.ST != StorageType.None && x.NParameterL.Count>0).ToList();
                PType.DisplayMember = "SetName";
            }
            if (TP.Checked == true && Shared.Checked == true)
            {
                PType.DataSource = DataListOut.Where(x => x.Type == 4 && x.ST != StorageType.None && x.NParameterL.Count > 0).ToList();
                PType.DisplayMember = "SetName";
            }
            if (IP.Checked == true && BuiltIn.Checked == true)
            {
                PType.DataSource = DataListOut.Where(x => x.Type == 2 && x.ST != StorageType.None && x.NParameterL.Count > 0).ToList();
                PType.DisplayMember = "SetName";
            }
            if (TP.Checked == true && BuiltIn.Checked == true)
            {
                PType.DataSource = DataListOut.Where(x => x.Type == 5 && x.ST != StorageType.None && x.NParameterL.Count > 0).ToList();
                PType.DisplayMember = "SetName";
            }
            if (IP.Checked == true && UserD.Checked == true)
            {
                PType.DataSource = DataListOut.Where(x => x.Type == 3 && x.ST != StorageType.None && x.NParameterL.Count > 0).ToList();
                PType.DisplayMember = "SetName";
            }
            if (TP.Checked == true && UserD.Checked == true)
            {
                PType.DataSource = DataListOut.Where(x => x.Type == 6 && x.ST != StorageType.None && x.NParameterL.Count>0).ToList();
                PType.DisplayMember = "SetName";
            }
        }
        /// <summary>
        /// A target can be chosen only after a source entry is selected.
        /// </summary>
        private void PType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(PType.SelectedIndex> -1)
            {
                IP1.Enabled = true;
                TP1.Enabled = true;
                Shared1.Enabled = true;
                BuiltIn1.Enabled = true;
                UserD1.Enabled = true;
            }
        }

        /// <summary>
        /// Uses the same type codes as the source list. It also keeps only String storage entries
        /// whose first parameter is writable, so IP1 with UserD1 lists code 3 string parameters
        /// that can be set.
        /// </summary>
        private void PType1_MouseClick(object sender, MouseEventArgs e)
        {
            if (IP1.Checked == true && Shared1.Checked == true)
            {
                PType1.DataSource = DataListOut.Where(x => x.Type == 1 && x.ST == StorageType.String && x.NParameterL.Count>0).Where(x=>!x.NParameterL[0].IsReadOnly).ToList();
                PType1.DisplayMember = "SetName";
            }
            if (TP1.Checked == true && Shared1.Checked == true)
            {
                PType1.DataSource = DataListOut.Where(x => x.Type == 4 && x.ST == StorageType.String && x.NParameterL.Count > 0).Where(x => !x.NParameterL[0].IsReadOnly).ToList();
                PType1.DisplayMember = "SetName";
            }
            if (IP1.Checked == true && BuiltIn1.Checked == true)
            {
                PType1.DataSource = DataListOut.Where(x => x.Type == 2 && x.ST == StorageType.String && x.NParameterL.Count > 0).Where(x => !x.NParameterL[0].IsReadOnly).ToList();
                PType1.DisplayMember = "SetName";
            }
            if (TP1.Checked == true && BuiltIn1.Checked == true)
            {
                PType1.DataSource = DataListOut.Where(x => x.Type == 5 && x.ST == StorageType.String && x.NParameterL.Count > 0).Where(x => !x.NParameterL[0].IsReadOnly).ToList();
                PType1.DisplayMember = "SetName";
            }
            if (IP1.Checked == true && UserD1.Checked == true)
            {
                PType1.DataSource = DataListOut.Where(x => x.Type == 3 && x.ST == StorageType.String && x.NParameterL.Count > 0).Where(x => !x.NParameterL[0].IsReadOnly).ToList();
                PType1.DisplayMember = "SetName";
            }
            if (TP1.Checked == true && UserD1.Checked == true)
            {
                PType1.DataSource = DataListOut.Where(x => x.Type == 6 && x.ST == StorageType.String && x.NParameterL.Count > 0).Where(x => !x.NParameterL[0].IsReadOnly).ToList();
                PType1.DisplayMember = "SetName";
            }
        }

        /// <summary>
        /// The Set Values button stays disabled until a target entry exists.
        /// </summary>
        private void PType1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(PType1.SelectedIndex > -1)
            {
                Copy.Enabled = true;
            }
        }

        /// <summary>
        /// L2 is the target. L1 is the source, or null when no source is selected, as in
        /// typed-value mode, where PType stays empty.
        /// </summary>
        private void Copy_Click(object sender, EventArgs e)
        {
            if(PType1.SelectedIndex > -1)
            {
                ParCopy.L2 = PType1.SelectedItem as DataEx;

                if(PType.SelectedIndex > -1)
                {
                    ParCopy.L1 = PType.SelectedItem as DataEx;
                }
                else
                {
                    ParCopy.L1 = null;
                }
                
            }

            // The static L1 and L2 are assigned before ParCopy is constructed, so the new instance
            // sees the current choice.
            ParCopy frm = new ParCopy();
            frm.Location = this.Location;
            
        }

        /// <summary>
        /// Fills PIDS from the host document and reuses PSelect_FormClosed, so ID Select and Pick
        /// Select merge the same way.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            IDSel nwFrm = new IDSel(this, doc, PIDS);

            nwFrm.FormClosed += new FormClosedEventHandler(PSelect_FormClosed);
            nwFrm.Show();
        }

        /// <summary>
        /// Gets the UIDocument instead of the Document so that elements can be picked in the Revit
        /// view.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            PSelect nwFrm = new PSelect(this, uidoc, PIDS);

            nwFrm.FormClosed += new FormClosedEventHandler(PSelect_FormClosed);
            nwFrm.Show();
        }

        void PSelect_FormClosed(object sender, FormClosedEventArgs e)
        {
           
            if (e.CloseReason == CloseReason.UserClosing)
            {
                PFilt();

            }
        }

        /// <summary>
        /// Groups picked elements by document title. Host elements are added directly. Linked
        /// elements are added only when some link instance's Name contains that title; unlike Filt,
        /// this check does not require a loaded link document.
        /// </summary>
        public void PFilt()
        {
            var LL1 = PIDS.GroupBy(x => x.Document.Title).ToList();
            foreach(var q in LL1)
            {
                var title = q.Key;
                foreach (var x in q)
                {
                    if (title == doc.Title)
                    {
                        // Same id-plus-title key as in Filt, so picking an element already in IDS
                        // leaves the counter unchanged.
                        if (IDS.Select(X => X.Id.IntegerValue.ToString()+ X.Document.Title).ToList().IndexOf(x.Id.IntegerValue.ToString()+ x.Document.Title) == -1)
                        {
                            IDS.Add(x);
                            numericUpDown1.Value += 1;
                        }
                    }
                    else
                    {
                        var fl1 = new FilteredElementCollector(doc);
                        var RevitLinkList1 = fl1.OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements().Cast<RevitLinkInstance>().ToList();
                        var Link = RevitLinkList1.Where(l => l.Name.Contains(title)).FirstOrDefault();
                        if (Link != null)
                        {
                            if (IDS.Select(X => X.Id.IntegerValue.ToString()+ X.Document.Title).ToList().IndexOf(x.Id.IntegerValue.ToString()+ x.Document.Title) == -1)
                            {
                                IDS.Add(x);
                                numericUpDown1.Value += 1;
                            }
                        }

                    }
                }
            }
            // Emptying the shared list lets the next selector start from nothing.
            PIDS.Clear();

        }

        /// <summary>
        /// Collects the distinct element types behind IDS for each document. For example, three
        /// host walls of two wall types give the host document a list of two ElementTypes.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            Dictionary<Document, List<ElementType>> Els = new Dictionary<Document, List<ElementType>>();

            foreach (var x in IDS.GroupBy(x => x.Document))
            {
                var list = x.Select(y => y.GetTypeId().IntegerValue).Distinct().ToList().Select(y => x.Key.GetElement(new ElementId(y)) as ElementType).ToList();
                Els.Add(x.Key, list);
            }

            // The static field is set before PreV is constructed and shown, so the preview form
            // reads the current grouping.
            PreV.Els = Els;

            PreV PV = new PreV();
            PV.Show();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {

            // Frees the designer's component container, if any, before the base Form releases its
            // own resources.
            if (disposing && (components != null))
            {
                components.Dispose();

            }

            base.Dispose(disposing);
           
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyP));
            this.button2 = new System.Windows.Forms.Button();
            this.Copy = new System.Windows.Forms.Button();
            this.PType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.TP = new System.Windows.Forms.RadioButton();
            this.IP = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.BuiltIn = new System.Windows.Forms.RadioButton();
            this.Shared = new System.Windows.Forms.RadioButton();
            this.UserD = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.UserD1 = new System.Windows.Forms.RadioButton();
            this.Shared1 = new System.Windows.Forms.RadioButton();
            this.BuiltIn1 = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.IP1 = new System.Windows.Forms.RadioButton();
            this.TP1 = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.PType1 = new System.Windows.Forms.ComboBox();
            this.Load = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(369, 313);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 3;
            this.button2.Text = "Close";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // Copy
            // 
            this.Copy.Enabled = false;
            this.Copy.Location = new System.Drawing.Point(11, 313);
            this.Copy.Name = "Copy";
            this.Copy.Size = new System.Drawing.Size(75, 23);
            this.Copy.TabIndex = 23;
            this.Copy.Text = "Set Values";
            this.Copy.UseVisualStyleBackColor = true;
            this.Copy.Click += new System.EventHandler(this.Copy_Click);
            // 
            // PType
            // 
            this.PType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PType.FormattingEnabled = true;
            this.PType.Location = new System.Drawing.Point(123, 86);
            this.PType.Name = "PType";
            this.PType.Size = new System.Drawing.Size(291, 21);
            this.PType.Sorted = false;
            this.PType.TabIndex = 6;
            this.PType.SelectedIndexChanged += new System.EventHandler(this.PType_SelectedIndexChanged);
            this.PType.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PType_MouseClick);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(7, 89);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(104, 16);
            this.label4.TabIndex = 12;
            this.label4.Text = "Parameter Name";
            // 
            // TP
            // 
            this.TP.AutoSize = true;
            this.TP.Enabled = false;
            this.TP.Location = new System.Drawing.Point(78, 12);
            this.TP.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TP.Name = "TP";
            this.TP.Size = new System.Drawing.Size(49, 17);
            this.TP.TabIndex = 9;
            this.TP.Text = "Type";
            this.TP.UseVisualStyleBackColor = true;
            this.TP.CheckedChanged += new System.EventHandler(this.TP_CheckedChanged);
            // 
            // IP
            // 
            this.IP.AutoSize = true;
            this.IP.Enabled = false;
            this.IP.Location = new System.Drawing.Point(5, 12);
            this.IP.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.IP.Name = "IP";
            this.IP.Size = new System.Drawing.Size(67, 17);
            this.IP.TabIndex = 9;
            this.IP.Text = "Instance";
            this.IP.UseVisualStyleBackColor = true;
            this.IP.CheckedChanged += new System.EventHandler(this.IP_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.IP);
            this.groupBox1.Controls.Add(this.TP);
            this.groupBox1.Location = new System.Drawing.Point(18, 46);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Size = new System.Drawing.Size(136, 35);
            this.groupBox1.TabIndex = 30;
            this.groupBox1.TabStop = false;
            // 
            // BuiltIn
            // 
            this.BuiltIn.AutoSize = true;
            this.BuiltIn.Enabled = false;
            this.BuiltIn.Location = new System.Drawing.Point(82, 12);
            this.BuiltIn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.BuiltIn.Name = "BuiltIn";
            this.BuiltIn.Size = new System.Drawing.Size(58, 17);
            this.BuiltIn.TabIndex = 9;
            this.BuiltIn.Text = "Built In";
            this.BuiltIn.UseVisualStyleBackColor = true;
            this.BuiltIn.CheckedChanged += new System.EventHandler(this.BuiltIn_CheckedChanged);
            // 
            // Shared
            // 
            this.Shared.AutoSize = true;
            this.Shared.Enabled = false;
            this.Shared.Location = new System.Drawing.Point(3, 12);
            this.Shared.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Shared.Name = "Shared";
            this.Shared.Size = new System.Drawing.Size(59, 17);
            this.Shared.TabIndex = 9;
            this.Shared.Text = "Shared";
            this.Shared.UseVisualStyleBackColor = true;
            this.Shared.CheckedChanged += new System.EventHandler(this.Shared_CheckedChanged);
            // 
            // UserD
            // 
            this.UserD.AutoSize = true;
            this.UserD.Enabled = false;
            this.UserD.Location = new System.Drawing.Point(166, 12);
            this.UserD.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.UserD.Name = "UserD";
            this.UserD.Size = new System.Drawing.Size(67, 17);
            this.UserD.TabIndex = 10;
            this.UserD.Text = "User Def";
            this.UserD.UseVisualStyleBackColor = true;
            this.UserD.CheckedChanged += new System.EventHandler(this.UserD_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.UserD);
            this.groupBox2.Controls.Add(this.Shared);
            this.groupBox2.Controls.Add(this.BuiltIn);
            this.groupBox2.Location = new System.Drawing.Point(160, 46);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox2.Size = new System.Drawing.Size(241, 35);
            this.groupBox2.TabIndex = 31;
            this.groupBox2.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.UserD1);
            this.groupBox3.Controls.Add(this.Shared1);
            this.groupBox3.Controls.Add(this.BuiltIn1);
            this.groupBox3.Location = new System.Drawing.Point(160, 18);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox3.Size = new System.Drawing.Size(244, 35);
            this.groupBox3.TabIndex = 35;
            this.groupBox3.TabStop = false;
            // 
            // UserD1
            // 
            this.UserD1.AutoSize = true;
            this.UserD1.Enabled = false;
            this.UserD1.Location = new System.Drawing.Point(169, 12);
            this.UserD1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.UserD1.Name = "UserD1";
            this.UserD1.Size = new System.Drawing.Size(67, 17);
            this.UserD1.TabIndex = 10;
            this.UserD1.Text = "User Def";
            this.UserD1.UseVisualStyleBackColor = true;
            this.UserD1.CheckedChanged += new System.EventHandler(this.UserD1_CheckedChanged);
            // 
            // Shared1
            // 
            this.Shared1.AutoSize = true;
            this.Shared1.Enabled = false;
            this.Shared1.Location = new System.Drawing.Point(3, 12);
            this.Shared1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Shared1.Name = "Shared1";
            this.Shared1.Size = new System.Drawing.Size(59, 17);
            this.Shared1.TabIndex = 9;
            this.Shared1.Text = "Shared";
            this.Shared1.UseVisualStyleBackColor = true;
            this.Shared1.CheckedChanged += new System.EventHandler(this.Shared1_CheckedChanged);
            // 
            // BuiltIn1
            // 
            this.BuiltIn1.AutoSize = true;
            this.BuiltIn1.Enabled = false;
            this.BuiltIn1.Location = new System.Drawing.Point(85, 12);
            this.BuiltIn1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.BuiltIn1.Name = "BuiltIn1";
            this.BuiltIn1.Size = new System.Drawing.Size(58, 17);
            this.BuiltIn1.TabIndex = 9;
            this.BuiltIn1.Text = "Built In";
            this.BuiltIn1.UseVisualStyleBackColor = true;
            this.BuiltIn1.CheckedChanged += new System.EventHandler(this.BuiltIn1_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.IP1);
            this.groupBox4.Controls.Add(this.TP1);
            this.groupBox4.Location = new System.Drawing.Point(18, 18);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox4.Size = new System.Drawing.Size(136, 35);
            this.groupBox4.TabIndex = 34;
            this.groupBox4.TabStop = false;
            // 
            // IP1
            // 
            this.IP1.AutoSize = true;
            this.IP1.Enabled = false;
            this.IP1.Location = new System.Drawing.Point(5, 12);
            this.IP1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.IP1.Name = "IP1";
            this.IP1.Size = new System.Drawing.Size(67, 17);
            this.IP1.TabIndex = 9;
            this.IP1.Text = "Instance";
            this.IP1.UseVisualStyleBackColor = true;
            this.IP1.CheckedChanged += new System.EventHandler(this.IP1_CheckedChanged);
            // 
            // TP1
            // 
            this.TP1.AutoSize = true;
            this.TP1.Enabled = false;
            this.TP1.Location = new System.Drawing.Point(78, 12);
            this.TP1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TP1.Name = "TP1";
            this.TP1.Size = new System.Drawing.Size(49, 17);
            this.TP1.TabIndex = 9;
            this.TP1.Text = "Type";
            this.TP1.UseVisualStyleBackColor = true;
            this.TP1.CheckedChanged += new System.EventHandler(this.TP1_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(15, 59);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(104, 16);
            this.label2.TabIndex = 33;
            this.label2.Text = "Parameter Name";
            // 
            // PType1
            // 
            this.PType1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PType1.FormattingEnabled = true;
            this.PType1.Location = new System.Drawing.Point(125, 58);
            this.PType1.Name = "PType1";
            this.PType1.Size = new System.Drawing.Size(295, 21);
            this.PType1.Sorted = false;
            this.PType1.TabIndex = 32;
            this.PType1.SelectedIndexChanged += new System.EventHandler(this.PType1_SelectedIndexChanged);
            this.PType1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PType1_MouseClick);
            // 
            // Load
            // 
            this.Load.Enabled = false;
            this.Load.Location = new System.Drawing.Point(362, 31);
            this.Load.Name = "Load";
            this.Load.Size = new System.Drawing.Size(82, 23);
            this.Load.TabIndex = 53;
            this.Load.Text = "Load Data";
            this.Load.UseVisualStyleBackColor = true;
            this.Load.Click += new System.EventHandler(this.Load_Click);
            // 
            // textBox1
            // 
            this.textBox1.Enabled = false;
            this.textBox1.Location = new System.Drawing.Point(148, 24);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(266, 20);
            this.textBox1.TabIndex = 54;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(7, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(126, 16);
            this.label1.TabIndex = 55;
            this.label1.Text = "Set Parameter Value";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.groupBox4);
            this.groupBox5.Controls.Add(this.PType1);
            this.groupBox5.Controls.Add(this.label2);
            this.groupBox5.Controls.Add(this.groupBox3);
            this.groupBox5.Location = new System.Drawing.Point(5, 206);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(439, 92);
            this.groupBox5.TabIndex = 11;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Copy To";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.PType);
            this.groupBox6.Controls.Add(this.label4);
            this.groupBox6.Controls.Add(this.groupBox1);
            this.groupBox6.Controls.Add(this.groupBox2);
            this.groupBox6.Controls.Add(this.label1);
            this.groupBox6.Controls.Add(this.textBox1);
            this.groupBox6.Location = new System.Drawing.Point(5, 69);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(439, 120);
            this.groupBox6.TabIndex = 56;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Copy From";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(93, 17);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(82, 23);
            this.button1.TabIndex = 57;
            this.button1.Text = "Filter Select";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Enabled = false;
            this.numericUpDown1.Location = new System.Drawing.Point(16, 5);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.ReadOnly = true;
            this.numericUpDown1.Size = new System.Drawing.Size(71, 20);
            this.numericUpDown1.TabIndex = 58;
            this.numericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown1.ThousandsSeparator = true;
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(16, 31);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(71, 23);
            this.button3.TabIndex = 59;
            this.button3.Text = "Clear";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(181, 17);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(82, 23);
            this.button4.TabIndex = 60;
            this.button4.Text = "Pick Select";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(269, 17);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(82, 23);
            this.button5.TabIndex = 61;
            this.button5.Text = "ID Select";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button6
            // 
            this.button6.Enabled = false;
            this.button6.Location = new System.Drawing.Point(362, 5);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(82, 23);
            this.button6.TabIndex = 62;
            this.button6.Text = "Preview";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // CopyP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(456, 351);
            this.ControlBox = false;
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.Load);
            this.Controls.Add(this.Copy);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "CopyP";
            this.Text = "Copy Parameters";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);

        }

        private Button button2;
        private Button Copy;
        private System.Windows.Forms.ComboBox PType;
        private Label label4;
        private RadioButton TP;
        private RadioButton IP;
        private GroupBox groupBox1;
        private RadioButton BuiltIn;
        private RadioButton Shared;
        private RadioButton UserD;
        private GroupBox groupBox2;
        private IContainer components;
        private GroupBox groupBox3;
        private RadioButton UserD1;
        private RadioButton Shared1;
        private RadioButton BuiltIn1;
        private GroupBox groupBox4;
        private RadioButton IP1;
        private RadioButton TP1;
        private Label label2;
        private System.Windows.Forms.ComboBox PType1;
        /// <summary>
        /// Inside this class the name Load refers to this button and hides the inherited Form.Load
        /// event.
        /// </summary>
        private Button Load;
        private System.Windows.Forms.TextBox textBox1;
        private Label label1;
        private GroupBox groupBox5;
        private GroupBox groupBox6;
        private Button button1;
        /// <summary>
        /// Shows the current number of elements in IDS and gates Load and Preview through its
        /// ValueChanged handler.
        /// </summary>
        private NumericUpDown numericUpDown1;
        private Button button3;
        private Button button4;
        private Button button5;
        private Button button6;
        #endregion
    }
}
