/*
 * Lets the user choose a document, either the host or a loaded link, and one of its model
 * categories, then adds the ids of that category's elements to one of two maps shared with the
 * opening window. Add fills Filtered and Remove fills Out. The constructor clears both maps and
 * lists the documents. Selecting the first document fires comboBox1_SelectedIndexChanged, which
 * fills the category list from that document. Each Put reads the two lists' choices at the moment
 * of the click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

namespace GaldaFen.CR.ZoomSelection_F
{
    public class Select : System.Windows.Forms.Form
    {
        private IContainer components;
        private Label label1;
        private ComboBox comboBox1;
        private Label label2;
        private ComboBox comboBox2;
        private Button button1;
        private Button button2;
        private Button button3;

        // The maps of the window that opened this one. Each key is a document title and each value
        // the element ids joined by ';', the form its Filt reads when this window closes.
        private Dictionary<string, string> Filtered;
        private Dictionary<string, string> Out;
        // comboBox1 lists these documents by title, in the same order.
        private List<Document> docs;

        public Select(System.Windows.Forms.Form owner, Document doc, Dictionary<string, string> filtered, Dictionary<string, string> outs)
        {
            InitializeComponent();
            Filtered = filtered;
            Out = outs;
            // Both maps start empty, so the owner's Filt only merges what is chosen in this window.
            Filtered.Clear();
            Out.Clear();
            docs = Docs(doc);
            docs.ForEach(x => comboBox1.Items.Add(x.Title));
            // docs always starts with the host, so index 0 exists. Setting it raises
            // SelectedIndexChanged, which fills the category list before the window is shown.
            comboBox1.SelectedIndex = 0;
            StartPosition = FormStartPosition.Manual;
            // With a manual start position, the window opens at the owner's top-left corner.
            Location = owner.Location;
        }

        /// <summary>
        /// The host document, then the document of each loaded link. A link whose type or status
        /// cannot be read is skipped, and a document shown by several instances is listed once.
        /// </summary>
        public static List<Document> Docs(Document doc)
        {
            var ds = new List<Document>();
            ds.Add(doc);
            var LI = new FilteredElementCollector(doc).OfClass(typeof(RevitLinkInstance)).WhereElementIsNotElementType().ToElements().ToList();
            foreach (var x in LI)
            {
                var temp = doc.GetElement(x.GetTypeId()) as RevitLinkType;
                try
                {
                    if (temp.GetExternalFileReference().GetLinkedFileStatus() == LinkedFileStatus.Loaded)
                    {
                        var ld = (x as RevitLinkInstance).GetLinkDocument();
                        if (!ds.Contains(ld))
                        {
                            ds.Add(ld);
                        }
                    }
                }
                catch (Exception)
                {}
            }
            return ds;
        }

        /// <summary>
        /// The non-type elements of d whose category is a model category.
        /// </summary>
        private List<Element> Els(Document d)
        {
            // Dropping elements without a category keeps the later reads of x.Category.Name in
            // comboBox1_SelectedIndexChanged and Put from meeting null.
            return new FilteredElementCollector(d).WhereElementIsNotElementType().ToElements()
                .Where(x => x.Category != null && x.Category.CategoryType == CategoryType.Model).ToList();
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBox2.Items.Clear();
            // Each category name is listed once, and comboBox2 is Sorted, so the names show
            // alphabetically. Clearing the items also clears the selection, so Put does nothing
            // until a category is chosen again.
            Els(docs[comboBox1.SelectedIndex]).Select(x => x.Category.Name).Distinct().ToList()
                .ForEach(x => comboBox2.Items.Add(x));
        }

        /// <summary>
        /// Puts the ids of the chosen document's elements of the chosen category into map, under
        /// the document's title. Ids already there are kept once; nothing found adds no key.
        /// </summary>
        private void Put(Dictionary<string, string> map)
        {
            if (comboBox1.SelectedIndex < 0 || comboBox2.SelectedItem == null)
            {
                return;
            }
            var d = docs[comboBox1.SelectedIndex];
            var cat = comboBox2.SelectedItem as string;
            // The elements are collected again on each click, so the ids reflect the document as
            // it is at that time.
            var ids = Els(d).Where(x => x.Category.Name == cat).Select(x => x.Id.IntegerValue.ToString()).ToList();
            if (map.ContainsKey(d.Title))
            {
                // For example, if map holds "10;11" and the category gives 11 and 12, Concat then
                // Distinct yields "10;11;12", with the old ids kept first.
                ids = map[d.Title].Split(';').Concat(ids).ToList();
            }
            ids = ids.Distinct().ToList();
            if (ids.Count > 0)
            {
                map[d.Title] = string.Join(";", ids);
            }
        }

        /// <summary>
        /// Add and Remove differ only in the map they fill. Neither changes the model.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Put(Filtered);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Put(Out);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Close is a user close, which is the reason the owner merges on.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            comboBox1 = new ComboBox();
            label2 = new Label();
            comboBox2 = new ComboBox();
            button1 = new Button();
            button2 = new Button();
            button3 = new Button();
            SuspendLayout();
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(4, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(56, 13);
            label1.TabIndex = 0;
            label1.Text = "Document";
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.FormattingEnabled = true;
            comboBox1.Location = new System.Drawing.Point(66, 6);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new System.Drawing.Size(214, 21);
            comboBox1.TabIndex = 1;
            comboBox1.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(4, 36);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(49, 13);
            label2.TabIndex = 2;
            label2.Text = "Category";
            comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox2.FormattingEnabled = true;
            comboBox2.Location = new System.Drawing.Point(66, 33);
            comboBox2.Name = "comboBox2";
            comboBox2.Size = new System.Drawing.Size(214, 21);
            comboBox2.Sorted = true;
            comboBox2.TabIndex = 3;
            button1.Location = new System.Drawing.Point(4, 62);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(88, 23);
            button1.TabIndex = 4;
            button1.Text = "Add";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            button2.Location = new System.Drawing.Point(98, 62);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(88, 23);
            button2.TabIndex = 5;
            button2.Text = "Remove";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new EventHandler(button2_Click);
            button3.Location = new System.Drawing.Point(192, 62);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(88, 23);
            button3.TabIndex = 6;
            button3.Text = "Close";
            button3.UseVisualStyleBackColor = true;
            button3.Click += new EventHandler(button3_Click);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(286, 92);
            ControlBox = false;
            Controls.Add(button3);
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(comboBox2);
            Controls.Add(label2);
            Controls.Add(comboBox1);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "Select";
            Text = "Filter Select";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
