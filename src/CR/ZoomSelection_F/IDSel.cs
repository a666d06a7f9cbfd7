/*
 * Shows a small window where the user picks one document by title and types element ids, then adds
 * the matching elements to a list owned by the caller. The constructor fills the drop-down from
 * Select.Docs and places the window over its owner. OK looks each id up in the chosen document,
 * appends every element found to that shared list and closes. Close shuts the window without
 * touching the list. Both buttons close the window without setting a DialogResult, so the caller
 * learns the outcome only by inspecting the list afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

namespace GaldaFen.CR.ZoomSelection_F
{
    public class IDSel : System.Windows.Forms.Form
    {
        private IContainer components;
        private Label label1;
        private ComboBox comboBox1;
        private Label label2;
        private TextBox textBox1;
        private Button button1;
        private Button button2;

        // The pick list of the window that opened this one, which it merges when this one closes.
        private List<Element> PIDS;
        // comboBox1 lists these documents by title, in the same order.
        private List<Document> docs;

        public IDSel(System.Windows.Forms.Form owner, Document doc, List<Element> pids)
        {
            InitializeComponent();
            PIDS = pids;
            docs = GaldaFen.CR.ZoomSelection_F.Select.Docs(doc);
            docs.ForEach(x => comboBox1.Items.Add(x.Title));
            // Select.Docs must return at least one document, because setting index 0 on an empty
            // drop-down throws.
            comboBox1.SelectedIndex = 0;
            // Location is honoured only when StartPosition is Manual, so this line must stay ahead
            // of the next one for the window to open at the owner's top-left corner.
            StartPosition = FormStartPosition.Manual;
            Location = owner.Location;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // The ids are joined by ';', as the ID window shows them, for example "101;205". A part
            // that is not a number, or no element of the chosen document, is left out.
            var d = docs[comboBox1.SelectedIndex];
            foreach (var x in textBox1.Text.Split(';'))
            {
                int i;
                if (int.TryParse(x, out i))
                {
                    var e1 = d.GetElement(new ElementId(i));
                    if (e1 != null)
                    {
                        // No duplicate check is made, so an id typed twice, or one already in the
                        // list, is appended again.
                        PIDS.Add(e1);
                    }
                }
            }
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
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
            textBox1 = new TextBox();
            button1 = new Button();
            button2 = new Button();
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
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(4, 36);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(24, 13);
            label2.TabIndex = 2;
            label2.Text = "IDs";
            textBox1.Location = new System.Drawing.Point(66, 33);
            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(214, 20);
            textBox1.TabIndex = 3;
            button1.Location = new System.Drawing.Point(98, 62);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(88, 23);
            button1.TabIndex = 4;
            button1.Text = "OK";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            button2.Location = new System.Drawing.Point(192, 62);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(88, 23);
            button2.TabIndex = 5;
            button2.Text = "Close";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new EventHandler(button2_Click);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(286, 92);
            ControlBox = false;
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(textBox1);
            Controls.Add(label2);
            Controls.Add(comboBox1);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "IDSel";
            Text = "ID Select";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
