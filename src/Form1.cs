/*
 * Sets up a test window. The constructor starts two testExtendPeer instances on fixed ports, gives
 * each one resource, and has the second open a control connection to the first. Each button click
 * then starts a new ExtendedPeer on the next control and data ports and logs its guid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace testExtendCore
{
    public class Form1 : Form
    {
        List<ExtendedPeer> peers = new List<ExtendedPeer>();
        int LastControlPort = 10000;
        int LastDataPort = 20000;
        private testExtendPeer p1;
        private testExtendPeer p2;
        public Form1()
        {
            p1 = new testExtendPeer("localhost", 9002, 9003, false, null, 10);
            p2 = new testExtendPeer("localhost", 9004, 9005, false, null, 10);

            p1.StartListeners();
            p2.StartListeners();

            testExtendResource p1r1 = new testExtendResource("res1", "cat");
            p1.myResources.Add(p1r1);

            testExtendResource p2r1 = new testExtendResource("res2", "dog");
            p2.myResources.Add(p2r1);

            p2.manager.CreateNewControlConnection("localhost", 9002);

            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private Button button1;
        private TextBox textBoxLog;
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.textBoxLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // button1
            this.button1.Location = new System.Drawing.Point(13, 13);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Create Peer";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // textBoxLog
            this.textBoxLog.Location = new System.Drawing.Point(13, 43);
            this.textBoxLog.Multiline = true;
            this.textBoxLog.Name = "textBoxLog";
            this.textBoxLog.Size = new System.Drawing.Size(259, 209);
            this.textBoxLog.TabIndex = 1;
            // Form1
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.Controls.Add(this.textBoxLog);
            this.Controls.Add(this.button1);
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private void button1_Click(object sender, EventArgs e)
        {
            // Post-increment: the first click uses ports 10000 and 20000, the second uses 10001
            // and 20001.
            ExtendedPeer p = new ExtendedPeer(LastControlPort++, LastDataPort++);

            p.StartListeners();
            // After the first click LastControlPort is 10001, so there is no connect; after the
            // second it is 10002, so the new peer connects to 10000, the previous peer's control
            // port, chaining each peer to the one before it.
            if (LastControlPort > 10001)
            {
                p.ConnectToPeer("localhost", LastControlPort - 2);
            }

            peers.Add(p);

            textBoxLog.Text += "\r\nNew ExtendedPeer created with guid=" + p.guid;
        }
    }
}
