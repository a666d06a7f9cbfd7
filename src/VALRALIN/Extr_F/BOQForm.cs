/*
 * Runs a Revit command that shows a WinForms window on its own message loop, where the user
 * gathers elements from the host model and loaded links and then orders parameters for extraction.
 * Elements reach the static IDS list in three ways: the filter form fills Filtered and Out for
 * Filt, and the pick and ID forms fill PIDS for PFilt. numericUpDown1 is kept equal to the IDS
 * count, and when it falls below one IDS is cleared and Load Data and Preview are disabled. Load
 * Data locks the selection buttons and unlocks the parameter controls. PType then lists
 * DataListOut entries by their Type code, and Extract hands the ordered ParList to ToEx.Items. The
 * static members are set only by the constructor that takes command data, so the parameterless
 * constructor leaves them as they were.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GaldaFen.VALRALIN.Extr_F;
using GaldaFen.CR.ZoomSelection_F;

namespace GaldaFen.VALRALIN.Extr_F
{
    /// <summary>
    /// With manual transaction mode Revit opens no transaction around Execute, so any model change
    /// made from this command would need its own transaction.
    /// </summary>
    [Autodesk.Revit.Attributes.TransactionAttribute(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class BOQForm : System.Windows.Forms.Form, IExternalCommand
    {
        // Controls
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button Close;
        /// <summary>
        /// The combo's list is rebuilt on each mouse click from DataListOut, and every radio
        /// handler empties it again.
        /// </summary>
        private System.Windows.Forms.ComboBox PType;
        private System.Windows.Forms.RadioButton IP;
        private System.Windows.Forms.RadioButton TP;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button Remove;
        private System.Windows.Forms.Button Add;
        private System.Windows.Forms.Button Up;
        private System.Windows.Forms.Button Down;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton Shared;
        private System.Windows.Forms.RadioButton BuiltIn;
        private System.Windows.Forms.ListBox ParList;
        private System.Windows.Forms.RadioButton UserD;
        private System.Windows.Forms.Button Loader;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button3;
        /// <summary>
        /// Counter kept equal to IDS.Count by Filt, PFilt and Clear. It is read-only and disabled
        /// so the user cannot edit it, and its ValueChanged handler drives which buttons are
        /// enabled.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button9;
        private System.Windows.Forms.Button button6;

        // Public
        public Autodesk.Revit.UI.UIApplication app { get; set; }
        /// <summary>
        /// Static, so the child selection forms and every BOQForm instance share one UI document,
        /// set when the command constructor runs.
        /// </summary>
        public static Autodesk.Revit.UI.UIDocument uidoc { get; set; }
        public static Autodesk.Revit.DB.Document doc { get; set; }
        public Autodesk.Revit.UI.Result r { get; set; }
        /// <summary>
        /// Parameter descriptors that PType filters by Type code, storage type and NParameterL
        /// count. The list is created empty in the command constructor and passed to RevCopy.
        /// </summary>
        public static List<DataEx> DataListOut { get; set; }
        /// <summary>
        /// Working selection. Each entry is unique by its id text plus its document title, and its
        /// order matches the key lists that Filt builds for removal.
        /// </summary>
        public static List<Element> IDS { get; set; }
        /// <summary>
        /// Buffer filled by the pick and ID selection forms. PFilt moves its contents into IDS and
        /// then empties it.
        /// </summary>
        public static List<Element> PIDS { get; set; }
        /// <summary>
        /// Keyed by document title, with values of semicolon-separated integer ids, for example
        /// "12;40". Filtered holds ids to add; Out, in the same format, holds ids to remove.
        /// </summary>
        public static Dictionary<string, string> Filtered { get; set; }
        public static Dictionary<string, string> Out { get; set; }

        #region Main

        //Default
        public BOQForm()
        {
            InitializeComponent();
            // With ControlBox off the title bar has no close box, so the Close button is how the
            // form closes and ends the message loop that Execute started.
            this.MaximizeBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.ControlBox = false;
        }

        /// <summary>
        /// Constructor used by Execute. It captures the active document and resets every shared
        /// list, so each run of the command starts with an empty selection.
        /// </summary>
        public BOQForm(ExternalCommandData commandData)
        {
            InitializeComponent();
            this.MaximizeBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.ControlBox = false;

            app = commandData.Application;
            uidoc = app.ActiveUIDocument;
            doc = uidoc.Document;
            PIDS = new List<Element>();
            IDS = new List<Element>();
            Filtered = new Dictionary<string, string>();
            Out = new Dictionary<string, string>();

            // Subscribed here rather than in InitializeComponent. PType is filled only when
            // clicked, using the radio state at that moment.
            PType.MouseClick += PType_MouseClick;

            DataListOut = new List<DataEx>();
            }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The ToolBox panels stay disabled while the form runs. Application.Run blocks until
            // the form closes, so they are re-enabled only after that.
            commandData.Application.GetRibbonPanels("ToolBox").ForEach(x => x.Enabled = false);
            // An ApplicationContext with a main form ends its loop when that form closes, which is
            // what lets Application.Run return.
            System.Windows.Forms.ApplicationContext context = new ApplicationContext(new GaldaFen.VALRALIN.Extr_F.BOQForm(commandData));
            System.Windows.Forms.Application.Run(context);
            context.ExitThread();
            commandData.Application.GetRibbonPanels("ToolBox").ForEach(x => x.Enabled = true);
            return r;
        }

        #endregion

        #region Main filters

        //Clear
        private void button3_Click(object sender, EventArgs e)
        {
            IDS.Clear();
            // Setting the counter to zero fires ValueChanged, which clears IDS as well and
            // disables Load Data and Preview.
            numericUpDown1.Value = 0;

        }
        // Selection
        private void button2_Click(object sender, EventArgs e)
        {
            // The filter form receives the shared Filtered and Out dictionaries. Their contents
            // are applied to IDS only when that form is closed.
            GaldaFen.CR.ZoomSelection_F.Select slctform = new GaldaFen.CR.ZoomSelection_F.Select(this, doc, Filtered, Out);
            slctform.FormClosed += Select_FormClosed;
            slctform.Show();
        }
        //Form Closing
        private void Select_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only a close made by the user merges the result. Other close reasons leave IDS
            // untouched.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Filt();
                this.Focus();
            }
        }

        // Filtering
        public void Filt()
        {

            // All Filtered pairs are applied first, then all Out pairs. An id present in both ends
            // up removed: for "12" listed in each, it is added and then taken out again.
            if (Filtered.Count > 0)
            {
                foreach (KeyValuePair<string, string> pair in Filtered)
                {
                    // int.Parse throws on an empty value or a non-numeric token. For example,
                    // "12;40" becomes ElementIds 12 and 40.
                    List<ElementId> Ids = pair.Value.Split(';').ToList().Select(x => int.Parse(x)).ToList().Select(x => new ElementId(x)).ToList();
                    string title = pair.Key;
                    foreach (ElementId el in Ids)
                    {
                        // The key is a document title. It names the host when it equals doc.Title;
                        // otherwise the first loaded link instance whose name contains it is used.
                        if (title == doc.Title)
                        {
                            Element vEL = doc.GetElement(el);
                            // Duplicate keys are id text followed by document title, for example
                            // "12Model". They are rebuilt for each id, so a new entry is seen by
                            // the next check.
                            List<string> iDSs = IDS.Select(x => x.Id.IntegerValue.ToString() + x.Document.Title).ToList();
                            int Uid = vEL.Id.IntegerValue;
                            if(iDSs.IndexOf(Uid.ToString() + vEL.Document.Title) == -1)
                            {
                                IDS.Add(vEL);
                                // Each increment fires ValueChanged, so the first added element
                                // enables Load Data and Preview. Setting Value above the 1,000,000
                                // Maximum throws.
                                numericUpDown1.Value += 1;
                            }
                        }
                        else
                        {
                            // Link instances are collected again for each id rather than once per
                            // title.
                            FilteredElementCollector LinkDocs = new FilteredElementCollector(doc);
                            IList<Element> col = LinkDocs.OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements();
                            List<RevitLinkInstance> listOfRvtLinks = col.Cast<RevitLinkInstance>().ToList();
                            // Only the first matching link is used. A title with no matching link
                            // drops its IDs without any message, as does an ID missing in it.
                            RevitLinkInstance linkDoc = listOfRvtLinks.Where(x => x.Name.Contains(title) && x.GetLinkDocument() != null).FirstOrDefault();
                            if(linkDoc != null)
                            {
                                Element vEL = linkDoc.GetLinkDocument().GetElement(el);
                                List<string> iDSs = IDS.Select(x => x.Id.IntegerValue.ToString() + x.Document.Title).ToList();
                                int Uid = el.IntegerValue;
                                if (vEL != null && iDSs.IndexOf(Uid.ToString() + vEL.Document.Title) == -1)
                                {
                                    IDS.Add(vEL);
                                    numericUpDown1.Value += 1;
                                }
                            }
                            
                        }
                    }
                }
            }
            // Removal uses the same title rules as addition, so an id is removed only if it
            // resolves to an element in the host or in the first matching loaded link.
            if (Out.Count > 0)
            {
                foreach (KeyValuePair<string, string> pair in Out)
                {
                    List<ElementId> Ids = pair.Value.Split(';').ToList().Select(x => int.Parse(x)).ToList().Select(x => new ElementId(x)).ToList();
                    string title = pair.Key;
                    foreach (ElementId el in Ids)
                    {
                        if (title == doc.Title)
                        {
                            Element vEL = doc.GetElement(el);
                            List<string> iDSs = IDS.Select(x => x.Id.IntegerValue.ToString() + x.Document.Title).ToList();
                            int Uid = vEL.Id.IntegerValue;
                            // The index found in iDSs is also the element's index in IDS, because
                            // the keys are built from IDS in order.
                            int indx = iDSs.IndexOf(Uid.ToString() + vEL.Document.Title);
                            if(indx > -1)
                            {
                                IDS.RemoveAt(indx);
                                // When this reaches zero, ValueChanged clears whatever remains in
                                // IDS and disables Load Data and Preview.
                                numericUpDown1.Value -= 1;
                            }
                        }
                        else
                        {
                            FilteredElementCollector LinkDocs = new FilteredElementCollector(doc);
                            IList<Element> col = LinkDocs.OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements();
                            List<RevitLinkInstance> listOfRvtLinks = col.Cast<RevitLinkInstance>().ToList();
                            RevitLinkInstance linkDoc = listOfRvtLinks.Where(x => x.Name.Contains(title) && x.GetLinkDocument() != null).FirstOrDefault();
                            if (linkDoc != null)
                            {
                                Element vEL = linkDoc.GetLinkDocument().GetElement(el);
                                List<string> iDSs = IDS.Select(x => x.Id.IntegerValue.ToString() + x.Document.Title).ToList();
                                int Uid = el.IntegerValue;
                                // An id missing from the link document gives -1 and is skipped
                                // instead of being looked up.
                                int indx = vEL == null ? -1 : iDSs.IndexOf(Uid.ToString() + vEL.Document.Title);
                                if (indx > -1)
                                {
                                    IDS.RemoveAt(indx);
                                    numericUpDown1.Value -= 1;
                                }
                            }
                        }
                    }
                }
            }
        }
        //Main Filter Number checker
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            // The counter's Minimum is the default of zero, so this branch runs when the count
            // returns to zero.
            if(numericUpDown1.Value < 1)
            {
                Loader.Enabled = false;
                button6.Enabled = false;
                IDS.Clear();
            }
            else
            {
                Loader.Enabled = true;
                button6.Enabled = true;
            }
        }

        #endregion

        #region Configurator

        // Load Data
        private void Loader_Click(object sender, EventArgs e)
        {
            // IDS and DataListOut are handed to RevCopy before the buttons change. Filter Select
            // and Clear then lock, while Pick Select and ID Select stay enabled.
            RevCopy CopyForm = new RevCopy(IDS, DataListOut);
            CopyForm.Location = Location;
            button2.Enabled = false;
            button3.Enabled = false;
            Loader.Enabled = false;
            IP.Enabled = true;
            TP.Enabled = true;
            UserD.Enabled = true;
            Shared.Enabled = true;
            BuiltIn.Enabled = true;
            Add.Enabled = true;
            Remove.Enabled = true;
            Up.Enabled = true;
            Down.Enabled = true;

        }

        // IP/TP checkbox
        private void IP_CheckedChanged(object sender, EventArgs e)
        {
            if (IP.Checked)
            {
                TP.Checked = false;
            }
            // Any change to the Instance/Type choice empties PType, so a stale list cannot stay
            // selected until the next click rebuilds it.
            PType.DataSource = new List<string>();
        }
        private void TP_CheckedChanged(object sender, EventArgs e)
        {
            if (TP.Checked)
            {
                IP.Checked = false;
            }
            PType.DataSource = new List<string>();
        }
        // P type checkbox
        private void Shared_CheckedChanged(object sender, EventArgs e)
        {
            if (Shared.Checked)
            {
                BuiltIn.Checked = false;
                UserD.Checked = false;
            }
            PType.DataSource = new List<string>();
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
        }

        // Choice parameter
        private void PType_MouseClick(object sender, MouseEventArgs e)
        {
            // Type codes by choice are: Instance with Shared 1, Built In 2, User Defined 3; Type
            // with Shared 4, Built In 5, User Defined 6. Only entries with a storage type and a
            // non-empty NParameterL are listed. If no pair of choices is checked, PType keeps its
            // empty list.
            if(IP.Checked == true && Shared.Checked == true)
            {
                PType.DataSource = DataListOut.Where(x => x.Type == 1 && x.ST != StorageType.None && x.NParameterL.Count > 0).ToList();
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
                PType.DataSource = DataListOut.Where(x => x.Type == 6 && x.ST != StorageType.None && x.NParameterL.Count > 0).ToList();
                PType.DisplayMember = "SetName";
            }
        }

        // Parameters list elements
        private void Add_Click(object sender, EventArgs e)
        {
            if (PType.SelectedIndex > -1)
            {
                // ParList holds the DataEx objects themselves, shown by SetName. Their order in
                // the list is the order passed to the extractor.
                DataEx item = PType.SelectedItem as DataEx;
                ParList.Items.Add(item);
                ParList.ClearSelected();
                ParList.DisplayMember = "SetName";
            }    
        }
        private void Remove_Click(object sender, EventArgs e)
        {
            if (ParList.Items.Count > 0 && ParList.SelectedIndex > -1)
            {
                // The index is read before ClearSelected, because clearing the selection sets
                // SelectedIndex to -1.
                int ind = ParList.SelectedIndex;
                ParList.ClearSelected();
                ParList.Items.RemoveAt(ind);
            }
        }
        private void Up_Click(object sender, EventArgs e)
        {
            if (ParList.Items.Count > 0 && ParList.SelectedIndex > -1)
            {
                int ind = ParList.SelectedIndex;
                object item = ParList.SelectedItem;
                ParList.ClearSelected();
                // At index 0 nothing moves and the item is left unselected. From index 2 the item
                // is removed, reinserted at 1 and selected there.
                if (ind > 0)
                {
                    ParList.Items.RemoveAt(ind);
                    ParList.Items.Insert(ind - 1, item);
                    ParList.SelectedIndex = ind - 1;
                }
            }
        }
        private void Down_Click(object sender, EventArgs e)
        {
            if (ParList.Items.Count > 0 && ParList.SelectedIndex > -1)
            {
                int ind = ParList.SelectedIndex;
                object item = ParList.SelectedItem;
                ParList.ClearSelected();
                // The last item stays in place. With 4 items, only indexes 0 to 2 move down.
                if (ind < ParList.Items.Count - 1)
                {
                    ParList.Items.RemoveAt(ind);
                    ParList.Items.Insert(ind + 1, item);
                    ParList.SelectedIndex = ind + 1;
                }
            }
        }

        // Close
        private void Close_Click(object sender, EventArgs e)
        {
            // The Close field hides the inherited Form.Close method, so base is needed to call the
            // method.
            base.Close();
        }
        #endregion

        #region Extractor

        // Extract button
        private void button1_Click_1(object sender, EventArgs e)
        {
            if(ParList.Items.Count > 0)
            {
                // ToEx reads its items from a static property, so the list must be assigned before
                // the form is created. With an empty ParList nothing happens.
                ToEx.Items = ParList.Items.Cast<DataEx>().ToList();
                ToEx extr = new ToEx();
                extr.Location = this.Location;
            }
        }

        #endregion

        #region Pick Select

        // ID selection
        private void button9_Click(object sender, EventArgs e)
        {
            // The ID form shares PIDS and the same close handler as Pick Select, so both paths end
            // in PFilt.
            GaldaFen.CR.ZoomSelection_F.IDSel slctform = new GaldaFen.CR.ZoomSelection_F.IDSel(this, doc, PIDS);
            slctform.FormClosed += PSelect_FormClosed;
            slctform.Show();
        }
        // Pick selection
        private void button4_Click(object sender, EventArgs e)
        {
            // Pick selection gets the UI document instead of the document, since picking works
            // through the active view.
            GaldaFen.CR.ZoomSelection_F.PSelect slctform = new GaldaFen.CR.ZoomSelection_F.PSelect(this, uidoc, PIDS);
            slctform.FormClosed += PSelect_FormClosed;
            slctform.Show();
        }

        //Form Closing
        private void PSelect_FormClosed(object sender, FormClosedEventArgs e)
        {
            // As with the filter form, only a user close merges the picked elements.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                PFilt();                
            }
        }
        public void PFilt()
        {
            // Picked elements already carry their own documents, so no id lookup is needed.
            // Grouping by title only decides whether the host path or the link path is used.
            List<IGrouping<string, Element>> groupped_by_doc = PIDS.GroupBy(x => x.Document.Title).ToList();
            foreach (IGrouping<string, Element> grp in groupped_by_doc)
            {
                string title = grp.Key;
                foreach (Element el in grp)
                {
                    if (title == doc.Title)
                    {
                        List<string> iDSs = IDS.Select(x => x.Id.IntegerValue.ToString() + x.Document.Title).ToList();
                        int Uid = el.Id.IntegerValue;
                        if (iDSs.IndexOf(Uid.ToString() + el.Document.Title) == -1)
                        {
                            IDS.Add(el);
                            numericUpDown1.Value += 1;
                        }
                    }
                    else
                    {
                        FilteredElementCollector LinkDocs = new FilteredElementCollector(doc);
                        IList<Element> col = LinkDocs.OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements();
                        List<RevitLinkInstance> listOfRvtLinks = col.Cast<RevitLinkInstance>().ToList();
                        // Unlike Filt, this does not require the link's document to be loaded. The
                        // element is added as picked whenever some link instance name contains its
                        // document title.
                        RevitLinkInstance linkDoc = listOfRvtLinks.Where(x => x.Name.Contains(title)).FirstOrDefault();
                        if (linkDoc != null)
                        {
                            List<string> iDSs = IDS.Select(x => x.Id.IntegerValue.ToString() + x.Document.Title).ToList();
                            int Uid = el.Id.IntegerValue;
                            if (iDSs.IndexOf(Uid.ToString() + el.Document.Title) == -1)
                            {
                                IDS.Add(el);
                                numericUpDown1.Value += 1;
                            }
                        }

                        }
                    }
                }
            // Emptied after each merge so the next pick or ID selection starts fresh.
            PIDS.Clear();
            }
        #endregion

        #region Preview
        // Preview button
        private void button6_Click(object sender, EventArgs e)
        {
            // Builds, per document, the distinct types of the selected elements. For example, two
            // walls of type 300 and a door of type 500 give the types 300 and 500.
            Dictionary<Document, List<ElementType>> outEls = new Dictionary<Document, List<ElementType>>();
            var groupped_by_doc = IDS.GroupBy(x => x.Document);
            foreach (IGrouping<Document, Element> grp in groupped_by_doc)
            {
                // Type ids are looked up in the element's own document, because host and link
                // documents can reuse the same integer ids.
                List<ElementType> list_elTypes = grp.Select(x => x.GetTypeId().IntegerValue).Distinct().ToList().Select(x => grp.Key.GetElement(new ElementId(x)) as ElementType).ToList();
                outEls.Add(grp.Key, list_elTypes);
            }
            // PreV reads its input from a static property, so it is assigned before the form is
            // created. The dictionary keys come from GroupBy and are unique, so Add cannot
            // collide.
            PreV.Els = outEls;
            PreV pre = new PreV();
            pre.Show();
        }
        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The parameter controls and Preview start disabled, and the counter is
        /// read-only and disabled with a maximum of 1,000,000.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BOQForm));
            this.Close = new System.Windows.Forms.Button();
            this.PType = new System.Windows.Forms.ComboBox();
            this.IP = new System.Windows.Forms.RadioButton();
            this.TP = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.Remove = new System.Windows.Forms.Button();
            this.Add = new System.Windows.Forms.Button();
            this.Up = new System.Windows.Forms.Button();
            this.Down = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.UserD = new System.Windows.Forms.RadioButton();
            this.Shared = new System.Windows.Forms.RadioButton();
            this.BuiltIn = new System.Windows.Forms.RadioButton();
            this.Loader = new System.Windows.Forms.Button();
            this.ParList = new System.Windows.Forms.ListBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.button2 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // Close
            // 
            this.Close.Location = new System.Drawing.Point(175, 224);
            this.Close.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Close.Name = "Close";
            this.Close.Size = new System.Drawing.Size(64, 23);
            this.Close.TabIndex = 4;
            this.Close.Text = "Close";
            this.Close.UseVisualStyleBackColor = true;
            this.Close.Click += new System.EventHandler(this.Close_Click);
            // 
            // PType
            // 
            this.PType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PType.FormattingEnabled = true;
            this.PType.Location = new System.Drawing.Point(6, 74);
            this.PType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.PType.Name = "PType";
            this.PType.Size = new System.Drawing.Size(233, 21);
            this.PType.Sorted = false;
            this.PType.TabIndex = 8;
            // 
            // IP
            // 
            this.IP.AutoSize = true;
            this.IP.Enabled = false;
            this.IP.Location = new System.Drawing.Point(5, 13);
            this.IP.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.IP.Name = "IP";
            this.IP.Size = new System.Drawing.Size(67, 17);
            this.IP.TabIndex = 9;
            this.IP.Text = "Instance";
            this.IP.UseVisualStyleBackColor = true;
            this.IP.CheckedChanged += new System.EventHandler(this.IP_CheckedChanged);
            // 
            // TP
            // 
            this.TP.AutoSize = true;
            this.TP.Enabled = false;
            this.TP.Location = new System.Drawing.Point(78, 13);
            this.TP.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TP.Name = "TP";
            this.TP.Size = new System.Drawing.Size(49, 17);
            this.TP.TabIndex = 9;
            this.TP.Text = "Type";
            this.TP.UseVisualStyleBackColor = true;
            this.TP.CheckedChanged += new System.EventHandler(this.TP_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.IP);
            this.groupBox1.Controls.Add(this.TP);
            this.groupBox1.Location = new System.Drawing.Point(6, 99);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox1.Size = new System.Drawing.Size(142, 41);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            // 
            // Remove
            // 
            this.Remove.Enabled = false;
            this.Remove.Location = new System.Drawing.Point(175, 133);
            this.Remove.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Remove.Name = "Remove";
            this.Remove.Size = new System.Drawing.Size(64, 23);
            this.Remove.TabIndex = 16;
            this.Remove.Text = "Remove";
            this.Remove.UseVisualStyleBackColor = true;
            this.Remove.Click += new System.EventHandler(this.Remove_Click);
            // 
            // Add
            // 
            this.Add.Enabled = false;
            this.Add.Location = new System.Drawing.Point(175, 106);
            this.Add.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Add.Name = "Add";
            this.Add.Size = new System.Drawing.Size(64, 23);
            this.Add.TabIndex = 17;
            this.Add.Text = "Add";
            this.Add.UseVisualStyleBackColor = true;
            this.Add.Click += new System.EventHandler(this.Add_Click);
            // 
            // Up
            // 
            this.Up.Enabled = false;
            this.Up.Location = new System.Drawing.Point(175, 161);
            this.Up.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Up.Name = "Up";
            this.Up.Size = new System.Drawing.Size(64, 23);
            this.Up.TabIndex = 18;
            this.Up.Text = "Up";
            this.Up.UseVisualStyleBackColor = true;
            this.Up.Click += new System.EventHandler(this.Up_Click);
            // 
            // Down
            // 
            this.Down.Enabled = false;
            this.Down.Location = new System.Drawing.Point(175, 189);
            this.Down.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Down.Name = "Down";
            this.Down.Size = new System.Drawing.Size(64, 23);
            this.Down.TabIndex = 19;
            this.Down.Text = "Down";
            this.Down.UseVisualStyleBackColor = true;
            this.Down.Click += new System.EventHandler(this.Down_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.UserD);
            this.groupBox2.Controls.Add(this.Shared);
            this.groupBox2.Controls.Add(this.BuiltIn);
            this.groupBox2.Location = new System.Drawing.Point(7, 144);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBox2.Size = new System.Drawing.Size(141, 103);
            this.groupBox2.TabIndex = 11;
            this.groupBox2.TabStop = false;
            // 
            // UserD
            // 
            this.UserD.AutoSize = true;
            this.UserD.Enabled = false;
            this.UserD.Location = new System.Drawing.Point(4, 80);
            this.UserD.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.UserD.Name = "UserD";
            this.UserD.Size = new System.Drawing.Size(87, 17);
            this.UserD.TabIndex = 10;
            this.UserD.Text = "User Defined";
            this.UserD.CheckedChanged += new System.EventHandler(this.UserD_CheckedChanged);
            this.UserD.UseVisualStyleBackColor = true;
            // 
            // Shared
            // 
            this.Shared.AutoSize = true;
            this.Shared.Enabled = false;
            this.Shared.Location = new System.Drawing.Point(3, 17);
            this.Shared.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Shared.Name = "Shared";
            this.Shared.Size = new System.Drawing.Size(59, 17);
            this.Shared.TabIndex = 9;
            this.Shared.Text = "Shared";
            this.Shared.UseVisualStyleBackColor = true;
            this.Shared.CheckedChanged += new System.EventHandler(this.Shared_CheckedChanged);
            // 
            // BuiltIn
            // 
            this.BuiltIn.AutoSize = true;
            this.BuiltIn.Enabled = false;
            this.BuiltIn.Location = new System.Drawing.Point(4, 48);
            this.BuiltIn.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.BuiltIn.Name = "BuiltIn";
            this.BuiltIn.Size = new System.Drawing.Size(58, 17);
            this.BuiltIn.TabIndex = 9;
            this.BuiltIn.Text = "Built In";
            this.BuiltIn.UseVisualStyleBackColor = true;
            this.BuiltIn.CheckedChanged += new System.EventHandler(this.BuiltIn_CheckedChanged);
            // 
            // Loader
            // 
            this.Loader.Location = new System.Drawing.Point(356, 36);
            this.Loader.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Loader.Name = "Loader";
            this.Loader.Size = new System.Drawing.Size(82, 23);
            this.Loader.TabIndex = 30;
            this.Loader.Text = "Load Data";
            this.Loader.UseVisualStyleBackColor = true;
            this.Loader.Click += new System.EventHandler(this.Loader_Click);
            // 
            // ParList
            // 
            this.ParList.FormattingEnabled = true;
            this.ParList.HorizontalScrollbar = true;
            this.ParList.Location = new System.Drawing.Point(268, 73);
            this.ParList.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ParList.Name = "ParList";
            this.ParList.ScrollAlwaysVisible = true;
            this.ParList.Size = new System.Drawing.Size(170, 147);
            this.ParList.TabIndex = 57;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(310, 224);
            this.button1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(72, 23);
            this.button1.TabIndex = 30;
            this.button1.Text = "Extract";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(7, 36);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(71, 23);
            this.button3.TabIndex = 62;
            this.button3.Text = "Clear";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Enabled = false;
            this.numericUpDown1.Location = new System.Drawing.Point(7, 10);
            this.numericUpDown1.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.ReadOnly = true;
            this.numericUpDown1.Size = new System.Drawing.Size(71, 20);
            this.numericUpDown1.TabIndex = 61;
            this.numericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown1.ThousandsSeparator = true;
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(89, 22);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(82, 23);
            this.button2.TabIndex = 60;
            this.button2.Text = "Filter Select";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(174, 22);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(82, 23);
            this.button4.TabIndex = 63;
            this.button4.Text = "Pick Select";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button9
            // 
            this.button9.BackColor = System.Drawing.SystemColors.ControlLight;
            this.button9.Location = new System.Drawing.Point(259, 22);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(87, 23);
            this.button9.TabIndex = 64;
            this.button9.Text = "ID Select";
            this.button9.UseVisualStyleBackColor = false;
            this.button9.Click += new System.EventHandler(this.button9_Click);
            // 
            // button6
            // 
            this.button6.Enabled = false;
            this.button6.Location = new System.Drawing.Point(356, 7);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(82, 23);
            this.button6.TabIndex = 65;
            this.button6.Text = "Preview";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // BOQForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(452, 262);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button9);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.ParList);
            this.Controls.Add(this.Close);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.Loader);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.Down);
            this.Controls.Add(this.Up);
            this.Controls.Add(this.Add);
            this.Controls.Add(this.Remove);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.PType);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "BOQForm";
            this.Text = "BOQ";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
