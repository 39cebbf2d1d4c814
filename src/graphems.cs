/*
 * Windows Forms front end that builds Exchange Management Shell report commands, runs them in an
 * in-process PowerShell runspace and shows the text output in a grid. Selecting a node in
 * treeViewems swaps the controls in the right-hand split panels and fills the function, server and
 * database combo boxes, and each server or database list comes from its own PowerShell query. The
 * Run button passes getPS's command string to formatResult, which calls RunScript and parses the
 * returned text back into cells. The parsing depends on every report ending each column with ','
 * and each record with ',|', and on Format-Table's column alignment. The selected node's Text is
 * shared state that getPS, formatResult, the export handlers and the error handler all branch on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Mail;
using System.Net.Configuration;
using System.Configuration;

namespace GraphEMS
{
	/// <summary>
	/// Description of graphems.
	/// </summary>
	public class graphems : System.Windows.Forms.Form
	{
		/// <summary>
		/// Fills the space left of panelright and holds splitContainer1.
		/// </summary>
		private System.Windows.Forms.Panel panelleft;
		/// <summary>
		/// Panel1 holds the command tree; Panel2's content is replaced by formLoad's welcome panel
		/// or set back to splitContainer2 by the tree handler.
		/// </summary>
		private System.Windows.Forms.SplitContainer splitContainer1;
		/// <summary>
		/// Node Text values are compared as literal strings across the form, so renaming a node
		/// changes which branch runs.
		/// </summary>
		private System.Windows.Forms.TreeView treeViewems;
		/// <summary>
		/// The first entry "All Mailbox Database" means no database filter in getPS.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxdb;
		private System.Windows.Forms.Label labelFun;
		/// <summary>
		/// Item strings are matched literally in getPS to choose the report pipeline.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxfun;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem feedbackToolStripMenuItem;
		private System.Windows.Forms.Panel panelright;
		/// <summary>
		/// Bound to the DataTable built by formatResult; it is taken out of Panel2 for the custom
		/// shell and no-result cases and added back before each new binding.
		/// </summary>
		private System.Windows.Forms.DataGridView dataGridView1;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.Panel panelhome;
		private System.Windows.Forms.Button buttonrun;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ToolTip toolTip2;
		/// <summary>
		/// Reused across nodes: Panel1 holds the row of input controls for the current node, Panel2
		/// holds the grid, a message label or the custom output box.
		/// </summary>
		private System.Windows.Forms.SplitContainer splitContainer2;
		private System.Windows.Forms.Label labeldb;
		/// <summary>
		/// For Get-Mailbox the first entry is "All Mailbox Server"; for Get-MailboxStatistics the
		/// list holds only real servers.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxserver;
		private System.Windows.Forms.Label labelserver;
		private System.Windows.Forms.ToolTip toolTip3;
		private System.Windows.Forms.TreeView treeViewExport;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox textBox4;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Sends the four Feedback text boxes through sendFeedback.
		/// </summary>
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.GroupBox groupBox2;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent creates components and registers the three tooltips and the
			// image list in it, so disposing it releases them.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Get-Mailbox");
			System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Get-DistributionGroup");
			System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("Get-MailboxStatistics");
			System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("Get Attributes", new System.Windows.Forms.TreeNode[] {
									treeNode7,
									treeNode8,
									treeNode9});
			System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("Custom Shell");
			System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("GraphEMS", new System.Windows.Forms.TreeNode[] {
									treeNode10,
									treeNode11});
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.TreeNode treeNode20 = new System.Windows.Forms.TreeNode("Export to CSV");
			System.Windows.Forms.TreeNode treeNode21 = new System.Windows.Forms.TreeNode("Export to XML");
			System.Windows.Forms.TreeNode treeNode22 = new System.Windows.Forms.TreeNode("Export", new System.Windows.Forms.TreeNode[] {
									treeNode20,
									treeNode21});
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(graphems));
			this.panelleft = new System.Windows.Forms.Panel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.treeViewems = new System.Windows.Forms.TreeView();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.comboBoxserver = new System.Windows.Forms.ComboBox();
			this.labelserver = new System.Windows.Forms.Label();
			this.labeldb = new System.Windows.Forms.Label();
			this.comboBoxfun = new System.Windows.Forms.ComboBox();
			this.buttonrun = new System.Windows.Forms.Button();
			this.labelFun = new System.Windows.Forms.Label();
			this.comboBoxdb = new System.Windows.Forms.ComboBox();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.feedbackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panelright = new System.Windows.Forms.Panel();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.treeViewExport = new System.Windows.Forms.TreeView();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.button1 = new System.Windows.Forms.Button();
			this.textBox4 = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.panelhome = new System.Windows.Forms.Panel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
			this.toolTip3 = new System.Windows.Forms.ToolTip(this.components);
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.panelleft.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.menuStrip1.SuspendLayout();
			this.panelright.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panelhome.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelleft
			// 
			this.panelleft.Controls.Add(this.splitContainer1);
			this.panelleft.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelleft.Location = new System.Drawing.Point(0, 0);
			this.panelleft.Name = "panelleft";
			this.panelleft.Size = new System.Drawing.Size(604, 515);
			this.panelleft.TabIndex = 0;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.AutoScroll = true;
			this.splitContainer1.Panel1.Controls.Add(this.treeViewems);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.splitContainer1.Size = new System.Drawing.Size(604, 515);
			this.splitContainer1.SplitterDistance = 205;
			this.splitContainer1.SplitterWidth = 1;
			this.splitContainer1.TabIndex = 0;
			// 
			// treeViewems
			// 
			this.treeViewems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeViewems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewems.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.treeViewems.Location = new System.Drawing.Point(0, 0);
			this.treeViewems.Name = "treeViewems";
			treeNode7.Name = "getmailbox";
			treeNode7.Text = "Get-Mailbox";
			treeNode8.Name = "getdg";
			treeNode8.Text = "Get-DistributionGroup";
			treeNode9.Name = "getms";
			treeNode9.Text = "Get-MailboxStatistics";
			treeNode10.Name = "getattr";
			treeNode10.Text = "Get Attributes";
			treeNode11.Name = "customshell";
			treeNode11.Text = "Custom Shell";
			treeNode12.Name = "ems";
			treeNode12.Text = "GraphEMS";
			this.treeViewems.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
									treeNode12});
			this.treeViewems.Size = new System.Drawing.Size(205, 515);
			this.treeViewems.TabIndex = 0;
			this.treeViewems.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewems_AfterSelect);
			// 
			// splitContainer2
			// 
			this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.comboBoxserver);
			this.splitContainer2.Panel1.Controls.Add(this.labelserver);
			this.splitContainer2.Panel1.Controls.Add(this.labeldb);
			this.splitContainer2.Panel1.Controls.Add(this.comboBoxfun);
			this.splitContainer2.Panel1.Controls.Add(this.buttonrun);
			this.splitContainer2.Panel1.Controls.Add(this.labelFun);
			this.splitContainer2.Panel1.Controls.Add(this.comboBoxdb);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.BackColor = System.Drawing.Color.White;
			this.splitContainer2.Panel2.Controls.Add(this.dataGridView1);
			this.splitContainer2.Panel2.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));

			this.splitContainer2.Size = new System.Drawing.Size(398, 515);
			this.splitContainer2.SplitterDistance = 70;
			this.splitContainer2.SplitterWidth = 2;
			this.splitContainer2.TabIndex = 0;
			// 
			// comboBoxserver
			// 
			this.comboBoxserver.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxserver.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.comboBoxserver.FormattingEnabled = true;
			this.comboBoxserver.Location = new System.Drawing.Point(125, 32);
			this.comboBoxserver.Name = "comboBoxserver";
			this.comboBoxserver.Size = new System.Drawing.Size(100, 25);
			this.comboBoxserver.TabIndex = 7;
			this.comboBoxserver.SelectionChangeCommitted += new System.EventHandler(this.comboBoxserver_SelectionChangeCommitted);
			this.comboBoxserver.MouseMove += new System.Windows.Forms.MouseEventHandler(this.comboBoxserver_MouseMove);
			// 
			// labelserver
			// 
			this.labelserver.AutoSize = true;
			this.labelserver.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelserver.Location = new System.Drawing.Point(134, 14);
			this.labelserver.Name = "labelserver";
			this.labelserver.Size = new System.Drawing.Size(83, 17);
			this.labelserver.TabIndex = 6;
			this.labelserver.Text = "Select Server";
			// 
			// labeldb
			// 
			this.labeldb.AutoSize = true;
			this.labeldb.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labeldb.Location = new System.Drawing.Point(241, 14);
			this.labeldb.Name = "labeldb";
			this.labeldb.Size = new System.Drawing.Size(101, 17);
			this.labeldb.TabIndex = 0;
			this.labeldb.Text = "Select Database";
			// 
			// comboBoxfun
			// 
			this.comboBoxfun.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxfun.DropDownWidth = 100;
			this.comboBoxfun.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.comboBoxfun.Location = new System.Drawing.Point(9, 32);
			this.comboBoxfun.Name = "comboBoxfun";
			this.comboBoxfun.Size = new System.Drawing.Size(100, 25);
			this.comboBoxfun.TabIndex = 0;
			this.comboBoxfun.SelectionChangeCommitted += new System.EventHandler(this.comboBoxfun_SelectionChangeCommitted);
			this.comboBoxfun.MouseMove += new System.Windows.Forms.MouseEventHandler(this.comboBoxfun_MouseMove);
			// 
			// buttonrun
			// 
			this.buttonrun.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonrun.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.buttonrun.Location = new System.Drawing.Point(345, 33);
			this.buttonrun.Name = "buttonrun";
			this.buttonrun.Size = new System.Drawing.Size(47, 24);
			this.buttonrun.TabIndex = 5;
			this.buttonrun.Text = "&Run";
			this.buttonrun.UseVisualStyleBackColor = true;
			this.buttonrun.Click += new System.EventHandler(this.buttonrun_Click);
			// 
			// labelFun
			// 
			this.labelFun.AutoSize = true;
			this.labelFun.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelFun.Location = new System.Drawing.Point(12, 14);
			this.labelFun.Name = "labelFun";
			this.labelFun.Size = new System.Drawing.Size(94, 17);
			this.labelFun.TabIndex = 1;
			this.labelFun.Text = "Select Function";
			// 
			// comboBoxdb
			// 
			this.comboBoxdb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxdb.DropDownWidth = 100;
			this.comboBoxdb.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.comboBoxdb.FormattingEnabled = true;
			this.comboBoxdb.Location = new System.Drawing.Point(241, 32);
			this.comboBoxdb.Name = "comboBoxdb";
			this.comboBoxdb.Size = new System.Drawing.Size(100, 25);
			this.comboBoxdb.TabIndex = 2;
			this.comboBoxdb.MouseMove += new System.Windows.Forms.MouseEventHandler(this.comboBoxdb_MouseMove);
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
			this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
			this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dataGridView1.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
			this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView1.Location = new System.Drawing.Point(0, 0);
			this.dataGridView1.Name = "dataGridView1";
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopCenter;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridView1.RowHeadersWidth = 35;
			this.dataGridView1.RowTemplate.Height = 23;
			this.dataGridView1.Size = new System.Drawing.Size(396, 441);
			this.dataGridView1.TabIndex = 0;
			this.dataGridView1.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dataGridView1_DataBindingComplete);
			this.dataGridView1.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dataGridView1_RowPostPaint);
			this.dataGridView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyDown);
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.aboutToolStripMenuItem,
									this.feedbackToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(784, 25);
			this.menuStrip1.TabIndex = 1;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// aboutToolStripMenuItem
			// 
			this.aboutToolStripMenuItem.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(55, 21);
			this.aboutToolStripMenuItem.Text = "&About";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
			// 
			// feedbackToolStripMenuItem
			// 
			this.feedbackToolStripMenuItem.Font = new System.Drawing.Font("微软雅黑", 9F);
			this.feedbackToolStripMenuItem.Name = "feedbackToolStripMenuItem";
			this.feedbackToolStripMenuItem.Size = new System.Drawing.Size(76, 21);
			this.feedbackToolStripMenuItem.Text = "&Feedback";
			this.feedbackToolStripMenuItem.Click += new System.EventHandler(this.feedbackToolStripMenuItem_Click);
			// 
			// panelright
			// 
			this.panelright.Controls.Add(this.groupBox2);
			this.panelright.Controls.Add(this.groupBox1);
			this.panelright.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelright.Location = new System.Drawing.Point(604, 0);
			this.panelright.Name = "panelright";
			this.panelright.Size = new System.Drawing.Size(180, 515);
			this.panelright.TabIndex = 2;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.treeViewExport);
			this.groupBox2.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.groupBox2.Location = new System.Drawing.Point(3, -8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(174, 151);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			// 
			// treeViewExport
			// 
			this.treeViewExport.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.treeViewExport.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewExport.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.treeViewExport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.treeViewExport.Indent = 14;
			this.treeViewExport.ItemHeight = 20;
			this.treeViewExport.Location = new System.Drawing.Point(3, 19);
			this.treeViewExport.Name = "treeViewExport";
			treeNode20.Name = "exporttocsv";
			treeNode20.Text = "Export to CSV";
			treeNode21.Name = "exporttoxml";
			treeNode21.Text = "Export to XML";
			treeNode22.Name = "export";
			treeNode22.Text = "Export";
			this.treeViewExport.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
									treeNode22});
			this.treeViewExport.ShowLines = false;
			this.treeViewExport.Size = new System.Drawing.Size(168, 129);
			this.treeViewExport.TabIndex = 0;
			this.treeViewExport.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewExport_AfterSelect);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.button1);
			this.groupBox1.Controls.Add(this.textBox4);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.textBox3);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.textBox2);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.textBox1);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.groupBox1.Location = new System.Drawing.Point(3, 149);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(174, 366);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Feedback";
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.button1.Location = new System.Drawing.Point(113, 338);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(55, 23);
			this.button1.TabIndex = 16;
			this.button1.Text = "Send";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// textBox4
			// 
			this.textBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
									| System.Windows.Forms.AnchorStyles.Left) 
									| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox4.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.textBox4.Location = new System.Drawing.Point(1, 140);
			this.textBox4.Multiline = true;
			this.textBox4.Name = "textBox4";
			this.textBox4.Size = new System.Drawing.Size(173, 192);
			this.textBox4.TabIndex = 15;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label4.Location = new System.Drawing.Point(6, 113);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 17);
			this.label4.TabIndex = 14;
			this.label4.Text = "Message:";
			// 
			// textBox3
			// 
			this.textBox3.Location = new System.Drawing.Point(59, 81);
			this.textBox3.Name = "textBox3";
			this.textBox3.Size = new System.Drawing.Size(109, 23);
			this.textBox3.TabIndex = 13;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label3.Location = new System.Drawing.Point(6, 82);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(53, 17);
			this.label3.TabIndex = 12;
			this.label3.Text = "Subject:";
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(59, 49);
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(109, 23);
			this.textBox2.TabIndex = 11;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label2.Location = new System.Drawing.Point(6, 51);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 17);
			this.label2.TabIndex = 10;
			this.label2.Text = "E-Mail:";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(59, 17);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(109, 23);
			this.textBox1.TabIndex = 9;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label1.Location = new System.Drawing.Point(6, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 17);
			this.label1.TabIndex = 8;
			this.label1.Text = "Name:";
			// 
			// statusStrip1
			// 
			this.statusStrip1.Location = new System.Drawing.Point(0, 540);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(784, 22);
			this.statusStrip1.TabIndex = 3;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// panelhome
			// 
			this.panelhome.Controls.Add(this.panelleft);
			this.panelhome.Controls.Add(this.panelright);
			this.panelhome.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelhome.Location = new System.Drawing.Point(0, 25);
			this.panelhome.Name = "panelhome";
			this.panelhome.Size = new System.Drawing.Size(784, 515);
			this.panelhome.TabIndex = 4;
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// graphems
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(784, 562);
			this.Controls.Add(this.panelhome);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "graphems";
			this.Text = "GraphEMS";
			this.panelleft.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel1.PerformLayout();
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.panelright.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panelhome.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		
		/// <summary>
		/// Container that owns the tooltips and image list created in InitializeComponent; Dispose
		/// releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		#region My Codes...
		
		public graphems()
		{
			// Must run first, because it creates the tree nodes that the next two lines index.
			InitializeComponent();
			// Nodes[0] is the GraphEMS root added by the designer; expanding it shows Get
			// Attributes and Custom Shell.
			treeViewems.Nodes[0].Expand();
			treeViewExport.Nodes[0].ExpandAll();  
			// formLoad runs a PowerShell query, so building the form waits for that query to
			// finish.
			formLoad();            
		}
		
		//A welcome page with an introduction of this tool.
		public void formLoad()
		{
			// Text shown when neither known snap-in name is found in the registered list.
			string s = "You haven't installed Exchange Management Tools, please install it first!";
			// The label and each value end with ',', so the output text can be split on ',' into
			// one piece per snap-in name.
			string tmpcommand = "Get-PSSnapin -Registered | FT @{label='Name,';expression={$_.Name+','}}";
			string tmpstr = getExversion(tmpcommand);
			// For output like a header "Name," followed by a dash underline and then names, the
			// second piece holds the dashes, a line break and the first name. The next step
			// removes the dashes.
			string[] tmpstrarray = tmpstr.Split(',');
			for (int i = 0; i< tmpstrarray.Length; i++)
			{
				// Removing '-' and trimming turns a piece such as dashes plus a newline plus a
				// name into the bare name; the first matching name decides the version text.
				if (tmpstrarray[i].Replace("-", "").Trim() == "Microsoft.Exchange.Management.PowerShell.Admin")
				{
					s = "Exchange Server 2007 Management Tools";
					break;
				} 
				else if (tmpstrarray[i].Replace("-", "").Trim() == "Microsoft.Exchange.Management.PowerShell.E2010")
				{
					s = "Exchange Server 2010 Management Tools";
					break;
				}
				
			}
			
			
			
			// Removes whatever Panel2 held, including splitContainer2, and replaces it with the
			// welcome panel; the tree handler adds splitContainer2 back when a command node is
			// chosen.
			splitContainer1.Panel2.Controls.Clear();
			
			// A new welcome panel is built on every call; the previous one was dropped from the
			// panel by the Clear above.
			Panel panelform = new Panel();
			panelform.Dock = DockStyle.Fill;
			panelform.BackColor = Color.White;
			panelform.BorderStyle = BorderStyle.Fixed3D;
			splitContainer1.Panel2.Controls.Add(panelform);
			
			Label labelwelcome = new Label();
			labelwelcome.Text = "Welcome to GraphEMS!";
			labelwelcome.Location = new Point(0, 10);
			labelwelcome.Size = new Size(396, 30);
			labelwelcome.ForeColor = Color.White;
			labelwelcome.BackColor = Color.FromArgb(19,137,198);
			labelwelcome.Font = new System.Drawing.Font("微软雅黑",15F);
			labelwelcome.TextAlign = ContentAlignment.MiddleCenter;
			labelwelcome.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			panelform.Controls.Add(labelwelcome);
			
			
			
			TextBox textbox1 = new TextBox();
			// Ends with the version text s found above.
			textbox1.Text = "Description:" + Environment.NewLine + Environment.NewLine +
				"This tool is based on Exchange Management Shell. It can help you manage your Exchange server " +
				"with batch process which you can\'t do in EMC, such as display hidden mailbox or distribution group." +
				" You must install Exchange Management Tools first and run GraphEMS as Exchange administrator. It supports both " +
				"Exchange Server 2007 and 2010. So, if you are an Exchange administrator, I think it will be useful for you " +
				"and I will keep on developing more useful functions." + Environment.NewLine + Environment.NewLine +
				"Your Exchange Management Tools version is:" + Environment.NewLine + Environment.NewLine +
				s;
			textbox1.Size = new Size(396, 250);
			textbox1.Multiline = true;
			textbox1.Location = new Point(0, 50);
			textbox1.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			textbox1.ReadOnly = true;
			textbox1.BackColor = Color.White;
			textbox1.BorderStyle = BorderStyle.None;
			panelform.Controls.Add(textbox1);
			

			Label labellearn = new Label();
			labellearn.Text = "Learn more and download the newest version:";
			labellearn.Location = new Point(0, 320);
			labellearn.Size = new Size(396, 20);
			labellearn.ForeColor = Color.Black;
			labellearn.BackColor = Color.White;
			labellearn.Font = new System.Drawing.Font("微软雅黑",12F);
			labellearn.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			panelform.Controls.Add(labellearn);
			
			// First link label: the address, a blank line and "or".
			LinkLabel linkus = new LinkLabel();
			linkus.Text = "http://www.toolhub.example/graphems" + Environment.NewLine + Environment.NewLine + "or";
			linkus.Location = new Point(0, 350);
			linkus.Size = new Size(396, 60);
			// Only the first 35 characters are clickable, so the trailing "or" line is plain text.
			linkus.LinkArea = new LinkArea(0, 35);
			linkus.ForeColor = Color.Black;
			linkus.BackColor = Color.White;
			linkus.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			// linkUS opens the same address that this label shows.
			linkus.LinkClicked += new LinkLabelLinkClickedEventHandler(linkUS);
			panelform.Controls.Add(linkus);
			
			LinkLabel linksf = new LinkLabel();
			linksf.Text = "http://projects.example/projects/graphems";
			linksf.Location = new Point(0, 410);
			linksf.Size = new Size(396, 20);
			linksf.LinkArea = new LinkArea(0, 45);
			linksf.ForeColor = Color.Black;
			linksf.BackColor = Color.White;
			linksf.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
			// linkSF opens the same address that this label shows.
			linksf.LinkClicked += new LinkLabelLinkClickedEventHandler(linkSF);
			panelform.Controls.Add(linksf);
			
		}
		
		//click the link label to go to the website
		private void linkUS(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Starts the browser executable named in the call and passes it the address shown on
			// the label.
			Process.Start("iexplore.exe","http://www.toolhub.example/graphems");
		}
		
		//click the link label to go to the website
		private void linkSF(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Process.Start("iexplore.exe","http://projects.example/projects/graphems");
		}
		
		/// <summary>
		/// Chooses the panel layout from the selected node's Text; each node in the designer tree
		/// has a branch.
		/// </summary>
		private void treeViewems_AfterSelect(object sender, TreeViewEventArgs e)
		{
			
			// when click root node or Get Attributes, then show the welcome panel
			if(treeViewems.SelectedNode.Text == "GraphEMS" || treeViewems.SelectedNode.Text == "Get Attributes")
			{
				// The root and the Get Attributes group have no command of their own, so they show
				// the welcome page again.
				formLoad();
			}
			//when click Get-Mailbox node, then show as below
			else if(treeViewems.SelectedNode.Text == "Get-Mailbox")
			{
				
				// A previous no-result label or custom output may have replaced the grid, so
				// Panel2 is reset to hold only the grid, and clearing DataSource drops the
				// previous report.
				splitContainer2.Panel2.Controls.Clear();
				splitContainer2.Panel2.Controls.Add(dataGridView1);
				dataGridView1.DataSource = null;
				
				// Rebuilds Panel1 with the function, server and database controls and the Run
				// button.
				getControl();
				comboBoxfun.Enabled = true;
				comboBoxserver.Enabled = true;
				comboBoxdb.Enabled = true;
				comboBoxfun.Items.Clear();
				// These strings must match the comparisons in getPS exactly, or no command is
				// built.
				comboBoxfun.Items.AddRange(new object[]{
									"Display Hidden Maibox",
									"Display Custom Mailbox Size",
									"Display Custom Message Size",
									"Display Custom SendOnBehalfTo",
									"Display Custom Forwarding Address",
									"Display Custom RecipientLimits",
									"Display Custom Full Mailbox Access Permission"});
				// Order matters: getServer selects "All Mailbox Server", and getDatabase reads
				// comboBoxserver.SelectedItem to decide whether to filter by server.
				getServer();
				getDatabase();
				
				// The drop-down becomes as wide as the widest item and never narrower than the
				// box; for example, a 100 px box with a longest item measuring 230 px gets a 230
				// px drop-down.
				int maxLength = comboBoxfun.Width;
				int thislength = 0;
				Graphics g = comboBoxfun.CreateGraphics(); //get the drawing object of this window
				for (int i = 0; i < comboBoxfun.Items.Count; i++)
				{
					thislength = (int)g.MeasureString(comboBoxfun.Items[i].ToString(), comboBoxfun.Font).Width;
					if (thislength > maxLength) maxLength = thislength;
				}
				g.Dispose();
				this.comboBoxfun.DropDownWidth = maxLength;
			}
			//when click Get-DistributionGroup node, then show as below
			else if(treeViewems.SelectedNode.Text == "Get-DistributionGroup")
			{
				
				
				// Distribution group reports take no server or database filter, so this branch
				// builds its own Panel1 with only the function box and the Run button.
				splitContainer1.Panel2.Controls.Clear();
				splitContainer1.Panel2.Controls.Add(splitContainer2);
				// Clearing Panel1 also drops any group Identity box left from an earlier
				// selection.
				splitContainer2.Panel1.Controls.Clear();
				
				splitContainer2.Panel1.Controls.Add(labelFun);
				splitContainer2.Panel1.Controls.Add(comboBoxfun);
				comboBoxfun.Enabled = true;
				splitContainer2.Panel1.Controls.Add(buttonrun);
				
				
				splitContainer2.Panel2.Controls.Clear();
				splitContainer2.Panel2.Controls.Add(dataGridView1);
				dataGridView1.DataSource = null;
				
				comboBoxfun.Items.Clear();
				comboBoxfun.Items.AddRange(new object[]{
									"Display Hidden Group",
									"Display Custom MaxReceiveSize",
									"Display Set AcceptMessagesOnlyFrom",
									"Display Set AcceptMessagesOnlyFromDLMembers",
									"Display not Require Sender Authentication",
									"Display ManagedBy",
									"Display DistributionGroup Member"});
				int maxLength = comboBoxfun.Width;
				int thislength = 0;
				Graphics g = comboBoxfun.CreateGraphics(); //get the drawing object of this window
				for (int i = 0; i < comboBoxfun.Items.Count; i++)
				{
					thislength = (int)g.MeasureString(comboBoxfun.Items[i].ToString(), comboBoxfun.Font).Width;
					if (thislength > maxLength) maxLength = thislength;
				}
				g.Dispose();
				this.comboBoxfun.DropDownWidth = maxLength;
			}
			//when click Get-MailboxStatistics node, then show as below
			else if(treeViewems.SelectedNode.Text == "Get-MailboxStatistics")
			{
				splitContainer2.Panel2.Controls.Clear();
				splitContainer2.Panel2.Controls.Add(dataGridView1);
				dataGridView1.DataSource = null;
				
				
				getControl();
				// This node has a single fixed report, so the function box is disabled.
				comboBoxfun.Enabled = false;
				comboBoxserver.Enabled = true;
				comboBoxdb.Enabled = true;
				// The database list stays empty until the user commits a server, which calls
				// getDatabase through comboBoxserver_SelectionChangeCommitted.
				comboBoxdb.Items.Clear();

				// For this node getServer adds no "All Mailbox Server" entry and selects nothing,
				// so a server has to be chosen before Run.
				getServer();
			}
			//when click Custom Shell node, then show as below
			else if(treeViewems.SelectedNode.Text == "Custom Shell")
			{
				
				// The custom shell replaces both panels of splitContainer2 with a free-text input
				// and a text output.
				splitContainer1.Panel2.Controls.Clear();
				splitContainer1.Panel2.Controls.Add(splitContainer2);
				splitContainer2.Panel1.Controls.Clear();
				splitContainer2.Panel2.Controls.Clear();
				
				// getPS finds this box by its Name, so the name must stay "customInput".
				TextBox customInput = new TextBox();
				customInput.Name = "customInput";
				// Leaves 60 px on the right of Panel1 for the Run button that is added next.
				customInput.Size = new Size(splitContainer2.Panel1.Width - 60, splitContainer2.Panel1.Height);
				customInput.Multiline = true;
				customInput.ScrollBars = ScrollBars.Both;
				splitContainer2.Panel1.Controls.Add(customInput);
				customInput.Dock = DockStyle.Left;
				// In Windows Forms, setting Anchor resets Dock to None, so the box ends up
				// anchored on all sides at the size set above.
				customInput.Anchor = AnchorStyles.Top|AnchorStyles.Bottom|AnchorStyles.Left|AnchorStyles.Right;
				
				splitContainer2.Panel1.Controls.Add(buttonrun);
				
				TextBox customOutput = new TextBox();
				// formatResult and the error handler find this box by the Name "customOutput".
				customOutput.Name = "customOutput";
				customOutput.Multiline = true;
				customOutput.ScrollBars = ScrollBars.Both;
				splitContainer2.Panel2.Controls.Add(customOutput);
				customOutput.Dock = DockStyle.Fill;
				
			}
		}
		
		//to show one controls panel
		private void getControl()
		{
			// Panel1 and Panel2 may hold a welcome panel or custom shell controls, so both levels
			// are rebuilt from the shared designer controls.
			splitContainer1.Panel2.Controls.Clear();
			splitContainer1.Panel2.Controls.Add(splitContainer2);
				
			splitContainer2.Panel1.Controls.Clear();
			
			splitContainer2.Panel1.Controls.Add(labelFun);
			splitContainer2.Panel1.Controls.Add(comboBoxfun);
			
			splitContainer2.Panel1.Controls.Add(labelserver);
			splitContainer2.Panel1.Controls.Add(comboBoxserver);
			splitContainer2.Panel1.Controls.Add(labeldb);
			splitContainer2.Panel1.Controls.Add(comboBoxdb);
			splitContainer2.Panel1.Controls.Add(buttonrun);
			
		}
		
		//to get the specific ps command
		private string getPS()
		{
			// Stays empty when the node or function matches no branch below.
			string pscommand = "";
			
			if(treeViewems.SelectedNode.Text == "Custom Shell")
			{
				// In the custom shell the typed text is passed on unchanged as the script.
				foreach(Control ctrl in splitContainer2.Panel1.Controls)
				{
					if (ctrl.Name == "customInput")
					{
						pscommand = ctrl.Text;
						break;
					}
				}
			}
			if(treeViewems.SelectedNode.Text == "Get-MailboxStatistics"){
				string tmpstatisdb = "";
				// "All Mailbox Database" filters by the selected server; any other entry filters
				// by that database. Both names are wrapped in single quotes.
				if(comboBoxdb.SelectedItem.ToString() == "All Mailbox Database"){
					tmpstatisdb = "-server '" + comboBoxserver.SelectedItem.ToString() + "'";
				}
				if(comboBoxdb.SelectedItem.ToString() != "All Mailbox Database"){
					tmpstatisdb = "-database '" + comboBoxdb.SelectedItem.ToString() + "'";
				}	
				// Sorts by size, largest first. Each label and value ends with ',', the last ends
				// with ',|', and a null status or logon time prints as 'null' so the cell is not
				// empty.
				pscommand = "Get-MailboxStatistics " + tmpstatisdb + "" + 
					"|Sort-Object TotalItemSize -Descending" +
					"|ft " +
	                "@{label = 'DisplayName,';expression={$_.DisplayName+','}}," +
					"@{label='ItemCount,';expression={$_.ItemCount.toString()+','}}," +
					"@{label='TotalItemSize(KB),';expression={$_.TotalItemSize.Value.ToKB().toString()+','}}," +
					"@{label='StorageLimitStatus,';expression={if($_.StorageLimitStatus -eq $null){'null,'}else{($_.StorageLimitStatus.toString()+',')}}}, " +
					"@{label='LastLogonTime,|';expression={if($_.LastLogonTime -eq $null){'null,|'}else{($_.LastLogonTime.toString()+',|')}}}| out-string -width 200";
			}
			if(treeViewems.SelectedNode.Text == "Get-Mailbox")
			{	
				string tmpmbserver = "";
				
				// Example: server SRV1 with "All Mailbox Database" gives "-server 'SRV1'", and
				// picking database DB1 gives "-database 'DB1'", which overrides the server. With
				// both set to "All", no filter is added.
				if(comboBoxserver.SelectedItem.ToString() != "All Mailbox Server" && comboBoxdb.SelectedItem.ToString() == "All Mailbox Database")
				{
					tmpmbserver = "-server '" + comboBoxserver.SelectedItem.ToString() + "'";
				}
				if(comboBoxdb.SelectedItem.ToString() != "All Mailbox Database")
				{
					tmpmbserver = "-database '" + comboBoxdb.SelectedItem.ToString() + "'";
				}
				
				
				// Each function sets its own pipeline: a filter on one property, then Format-Table
				// with ',' and ',|' markers and a 200-character output width from Out-String.
				if(comboBoxfun.SelectedItem.ToString() == "Display Hidden Maibox")
					pscommand = "get-Mailbox " + tmpmbserver + " -ResultSize unlimited |Sort-Object Name| Where {$_.HiddenFromAddressListsEnabled -eq $true}"+
						"|FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,|';expression={$_.PrimarySmtpAddress.toString()+',|'}}|out-string -width 200";
				if(comboBoxfun.SelectedItem.ToString() == "Display Custom Mailbox Size")
					pscommand = "get-Mailbox " + tmpmbserver + " -ResultSize unlimited " +
						"|Sort-Object IssueWarningQuota -Descending| Where {$_.UseDatabaseQuotaDefaults -eq $false}" +
						"|ft -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,';expression={$_.PrimarySmtpAddress.toString()+','}}," +
						"@{label='IssueWarningQuota(MB),';expression={$_.IssueWarningQuota.Value.ToMB().toString()+','}}," +
						"@{label='ProhibitSendQuota(MB),';expression={$_.ProhibitSendQuota.Value.ToMB().toString()+','}}," +
						"@{label='ProhibitSendReceiveQuota(MB),|';expression={$_.ProhibitSendReceiveQuota.Value.ToMB().toString()+',|'}}|out-string -width 200";
				if(comboBoxfun.SelectedItem.ToString() == "Display Custom Message Size")
					pscommand = "get-mailbox " + tmpmbserver + " -ResultSize unlimited " +
						"|Sort-Object MaxReceiveSize -Descending| where {$_.MaxSendSize -ne 'unlimited' -or $_.MaxReceiveSize -ne 'unlimited'}" +
						"|FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,';expression={$_.PrimarySmtpAddress.toString()+','}}," +
						"@{label='MaxSendSize,';expression={$_.MaxSendSize.toString()+','}},@{label='MaxReceiveSize,|';expression={$_.MaxReceiveSize.toString()+',|'}} | out-string -width 200";
				if(comboBoxfun.SelectedItem.ToString() == "Display Custom SendOnBehalfTo")
					pscommand = "get-mailbox " + tmpmbserver + " -ResultSize unlimited" +
						"|Sort-Object Name| where {$_.GrantSendOnBehalfTo -ne $null} " +
						"| FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,';expression={$_.PrimarySmtpAddress.toString()+','}}," +
						"@{label='GrantSendOnBehalfTo,|';expression={[string]::join('; ',($_.GrantSendOnBehalfTo | foreach {$_.Name}))+',|'}}|out-string -width 200";
				if(comboBoxfun.SelectedItem.ToString() == "Display Custom Forwarding Address")
					pscommand = "get-mailbox " + tmpmbserver + " -ResultSize unlimited" +
						"|Sort-Object Name| where {$_.ForwardingAddress -ne $null} " +
						"| FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,';expression={$_.PrimarySmtpAddress.toString()+','}}," +
						"@{label='ForwardingAddress,|';expression={($_.ForwardingAddress|foreach {$_.Name})+',|'}}|out-string -width 200";
				if(comboBoxfun.SelectedItem.ToString() == "Display Custom RecipientLimits")
					pscommand = "get-mailbox " + tmpmbserver + " -ResultSize unlimited " +
						"|Sort-Object Name| Where {$_.RecipientLimits -ne 'unlimited'} " +
						"| FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,';expression={$_.PrimarySmtpAddress.toString()+','}}," +
						"@{label='RecipientLimits,|';expression={$_.RecipientLimits.toString()+',|'}}|out-string -width 200";
				// Pipes each mailbox into Get-MailboxPermission and keeps explicit FullAccess
				// entries that are not denials; the mailbox name is taken from the permission's
				// Identity.
				if(comboBoxfun.SelectedItem.ToString() == "Display Custom Full Mailbox Access Permission")
					pscommand = "get-mailbox " + tmpmbserver + " -ResultSize unlimited | get-mailboxpermission " +
						"| Sort-Object Name| where {$_.IsInherited -eq $false -and $_.AccessRights -eq 'FullAccess' -and $_.Deny -eq $False}" +
						"|FT  -autosize -wrap @{label='Name,';expression={($_.Identity|foreach {$_.Name})+','}}," +
						"@{label='User,';expression={$_.User.toString()+','}}," +
						"@{label='AccessRights,|';expression={'FullAccess,|'}}|out-string -width 200";			
			}
			
			// These pipelines query every distribution group, with no server or database
			// parameter.
			if(treeViewems.SelectedNode.Text == "Get-DistributionGroup")
			{
				if(comboBoxfun.SelectedItem.ToString() == "Display Hidden Group")
					pscommand = "Get-DistributionGroup -ResultSize unlimited |Sort-Object Name| Where {$_.HiddenFromAddressListsEnabled -eq $true}"+
						"|FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,|';expression={$_.PrimarySmtpAddress.toString()+',|'}}|out-string -width 200";
				if(comboBoxfun.SelectedItem.ToString() == "Display Custom MaxReceiveSize")
					pscommand = "Get-DistributionGroup -ResultSize unlimited |Sort-Object Name| Where {$_.MaxReceiveSize -ne 'unlimited'}" +
						"|FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,';expression={$_.PrimarySmtpAddress.toString()+','}}," +
						"@{label='MaxReceiveSize,|';expression={$_.MaxReceiveSize.toString()+',|'}}|out-string -width 200";
				if(comboBoxfun.SelectedItem.ToString() == "Display Set AcceptMessagesOnlyFrom")
					pscommand = "Get-DistributionGroup -ResultSize unlimited |Sort-Object Name| Where {$_.AcceptMessagesOnlyFrom -ne $null} " +
						"| FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,';expression={$_.PrimarySmtpAddress.toString()+','}}," +
						"@{label='AcceptMessagesOnlyFrom,|';expression={[string]::join('; ',($_.AcceptMessagesOnlyFrom | foreach {$_.Name}))+',|'}}|out-string -width 200";
				if(comboBoxfun.SelectedItem.ToString() == "Display Set AcceptMessagesOnlyFromDLMembers")
					pscommand = "Get-DistributionGroup -ResultSize unlimited |Sort-Object Name| Where {$_.AcceptMessagesOnlyFromDLMembers -ne $null} " +
						"| FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,';expression={$_.PrimarySmtpAddress.toString()+','}}," +
						"@{label='AcceptMessagesOnlyFromDLMembers,|';expression={[string]::join('; ',($_.AcceptMessagesOnlyFromDLMembers | foreach {$_.Name}))+',|'}}|out-string -width 200";
				if(comboBoxfun.SelectedItem.ToString() == "Display not Require Sender Authentication")
					pscommand = "Get-DistributionGroup -ResultSize unlimited |Sort-Object Name| Where {$_.RequireSenderAuthenticationEnabled -eq $false} " +
						"| FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,|';expression={$_.PrimarySmtpAddress.toString()+',|'}}|out-string -width 200";
				if(comboBoxfun.SelectedItem.ToString() == "Display ManagedBy")
					pscommand = "Get-DistributionGroup -ResultSize unlimited |Sort-Object Name| Where {$_.ManagedBy -ne $null} " +
						"| FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='SamAccountName,';expression={$_.SamAccountName+','}}," +
						"@{label='PrimarySmtpAddress,';expression={$_.PrimarySmtpAddress.toString()+','}}," +
						"@{label='ManagedBy,|';expression={($_.ManagedBy|foreach {$_.Name})+',|'}}|out-string -width 200";
				if(comboBoxfun.SelectedItem.ToString() == "Display DistributionGroup Member")
				{
					// Reads the Identity box that comboBoxfun_SelectionChangeCommitted adds;
					// without that box the identity stays empty.
					string tmpmemberName = "";
					foreach(Control ctrl in splitContainer2.Panel1.Controls)
					{
						if (ctrl.Name == "groupName")
						{
							tmpmemberName = ctrl.Text;
							break;
						}
					}
					// Doubling each ' follows PowerShell's rule for single-quoted strings, so a
					// group named O'Neil is passed as 'O''Neil'.
					pscommand = "Get-DistributionGroupMember -Identity '" + tmpmemberName.Replace("'", "''") + "' -Resultsize unlimited " +
						"|Sort-Object Name| " + 
							"FT -autosize -wrap @{label='Name,';expression={$_.Name+','}},@{label='PrimarySmtpAddress,';expression={$_.PrimarySmtpAddress.toString()+','}}," +
						"@{label='Department,';expression={$_.department+','}},@{label='RecipientType,|';expression={$_.RecipientType.toString()+',|'}}|out-string -width 200";
				}
			}
			return pscommand;
		}
		
		//to get the Exchange Management Tools version
		private string getExversion(string scriptText)
		{
			// A default runspace with no extra snap-ins is enough for Get-PSSnapin.
			Runspace runspace = RunspaceFactory.CreateRunspace();
			runspace.Open();
			Pipeline pipeline = runspace.CreatePipeline();
			pipeline.Commands.AddScript(scriptText); 
			// Appending Out-String makes the pipeline return text chunks instead of objects.
			pipeline.Commands.Add("Out-String");
			Collection<PSObject> results = pipeline.Invoke();
			runspace.Close();
			StringBuilder stringBuilder = new StringBuilder();
			
			foreach (PSObject obj in results) 
			{
				// Each chunk is followed by a line break, and the caller splits the joined text.
				stringBuilder.AppendLine(obj.ToString());
			}
			return stringBuilder.ToString();
		}
		
		//Pwershell command execution function
		private string RunScript(string scriptText)
		{
			RunspaceConfiguration rsConfig = RunspaceConfiguration.Create();
			PSSnapInException snapInException = null;
			
			// Repeats formLoad's snap-in detection in a separate runspace, so every RunScript call
			// opens two runspaces.
			string tmpcommand = "Get-PSSnapin -Registered | FT @{label='Name,';expression={$_.Name+','}}";
			string tmpstr = getExversion(tmpcommand);
			string[] tmpstrarray = tmpstr.Split(',');
			
			for (int i = 0; i< tmpstrarray.Length; i++)
			{
				if (tmpstrarray[i].Replace("-", "").Trim() == "Microsoft.Exchange.Management.PowerShell.Admin")
				{
					// Adds the first registered name of the two that is found; if neither is
					// registered, the configuration gets no snap-in.
					rsConfig.AddPSSnapIn(
						"Microsoft.Exchange.Management.PowerShell.Admin",
						out snapInException);
					break;
				} 
				else if (tmpstrarray[i].Replace("-", "").Trim() == "Microsoft.Exchange.Management.PowerShell.E2010")
				{
					rsConfig.AddPSSnapIn(
						"Microsoft.Exchange.Management.PowerShell.E2010",
						out snapInException);
					break;
				}
				
			}

			
			// Building the runspace from rsConfig makes the added snap-in's cmdlets available to
			// the script.
			Runspace runspace = RunspaceFactory.CreateRunspace(rsConfig);
			runspace.Open();
			Pipeline pipeline = runspace.CreatePipeline();
			pipeline.Commands.AddScript(scriptText); 
			pipeline.Commands.Add("Out-String");
			Collection<PSObject> results;
			//the runspace is closed also when the script fails
			try
			{
				// Script errors propagate to the caller; the finally block still closes the
				// runspace.
				results = pipeline.Invoke();
			}
			finally
			{
				runspace.Close();
			}
			StringBuilder stringBuilder = new StringBuilder();
			foreach (PSObject obj in results) 
			{
				stringBuilder.AppendLine(obj.ToString());
			}
			
			return stringBuilder.ToString();
		}
		
		//to format the ps execution result, which can let dataGridView to show
		private void formatResult(string psCommand)
		{
			DataTable dt = new DataTable();
			
			// Can throw; buttonrun_Click catches the exception and shows its message.
			string resultString = RunScript(psCommand);

			// The custom shell shows the raw text; every other node parses the text into a table.
			if(treeViewems.SelectedNode.Text != "Custom Shell") 
			{
				// A result of four characters or fewer is treated as no result and shows the red
				// message instead of a grid.
				if (resultString.Length > 4) 
				{				
					splitContainer2.Panel2.Controls.Clear();
					splitContainer2.Panel2.Controls.Add(dataGridView1);
					
					// Each report ends every column with ',' and the last column with ',|', so '|'
					// separates records and ',' separates cells (splitCells keeps a ',' inside a
					// value in its cell). Element 0 is the header line and
					// the element after the final '|' is leftover text, which the loop bounds
					// skip.
					string[] resultStringArray = resultString.Split('|');
					//add a column head to DataTable with the DataGridView columns
					string[] cols = resultStringArray[0].Split(',');
					// Records where each header label starts, so splitCells can tell a cell-ending
					// ',' from a ',' inside a value.
					int[] colStarts = pieceStarts(cols);
					// The last piece is the text after the header's final ','; it is skipped, so a
					// header "Name, SamAccountName, PrimarySmtpAddress," gives 4 pieces and 3
					// columns.
					for(int i =0; i < cols.Length-1; i++)
					{
						dt.Columns.Add(cols[i].Trim());
					}
					
					//add values to DataTable from ps execution result
					for(int row = 1; row < resultStringArray.Length-1; row++)
					{
						// curRow has one cell per column plus the leftover piece, which the loops
						// below skip.
						string[] curRow = splitCells(resultStringArray[row], colStarts);
						DataRow drow = dt.NewRow();
						// Format-Table prints a line of dashes under the header, so it lands at
						// the start of the first record's first cell. The dashes line is stripped
						// from that cell only, and the value after it keeps its text.
						if (row == 1) 
						{
							for(int cell = 0; cell < curRow.Length-1; cell++)
							{
								if(cell == 0)
								{
									drow[cell] = curRow[cell].Trim().TrimStart('-', ' ').Trim();
								}
								else drow[cell] = curRow[cell].Trim();
							}
						}
						else
						{
							for(int cell = 0; cell < curRow.Length-1; cell++)
							{
								// Columns are filled by position, so a record needs no more cells
								// than the header has columns.
								drow[cell] = curRow[cell].Trim();
							}
						}
						// Rows are added in output order, which keeps the report's Sort-Object
						// order.
						dt.Rows.Add(drow);
					}
					
					//make the datatable as the source of the DataGridView,then the DataGridView can show the result
					dataGridView1.DataSource = dt;
				} 
				else
				{
					// The grid is removed so that only the message shows; the next result adds it
					// back.
					splitContainer2.Panel2.Controls.Clear();
					
					Label label = new Label();
					label.Location = new Point(8,22);
					label.AutoSize = true;
					label.ForeColor = Color.Red;
					label.Text = "There is No Result meet the shell!";
					splitContainer2.Panel2.Controls.Add(label);
					dataGridView1.DataSource = null;
				}
			}
			else {
				// Custom shell output goes into the output box in black, which resets the red set
				// by an earlier error.
				foreach(Control ctrl in splitContainer2.Panel2.Controls)
				{
					if (ctrl.Name == "customOutput")
					{
						ctrl.Text = resultString;
						ctrl.ForeColor = Color.Black;
						break;
					}
				}
			}
			
		}
		
		//split a record on the ',' that ends each cell: Format-Table starts each cell where its
		//column's label starts, so a piece that starts elsewhere follows a ',' inside a value
		private static string[] splitCells(string record, int[] colStarts)
		{
			// Splitting on ',' also breaks values that contain a comma; the loop below joins those
			// pieces back.
			string[] pieces = record.Split(',');
			// Start offsets of the record's pieces, counted the same way as the header's, so they
			// can be compared with colStarts.
			int[] starts = pieceStarts(pieces);
			List<string> cells = new List<string>();
			for (int i = 0; i < pieces.Length; i++)
			{
				//the piece after the last ',' is the leftover text, which the callers skip
				int column = Array.IndexOf(colStarts, starts[i]);
				if (i == 0 || i == pieces.Length - 1 || (column > 0 && column < colStarts.Length - 1)) cells.Add(pieces[i]);
				else cells[cells.Count - 1] += "," + pieces[i];
			}
			return cells.ToArray();
		}
		
		//where the text of each piece of a ','-split line starts, counted from the start of its line
		private static int[] pieceStarts(string[] pieces)
		{
			// One offset per piece, counted from the start of the line where that piece's last
			// line begins.
			int[] starts = new int[pieces.Length];
			int position = 0;
			for (int i = 0; i < pieces.Length; i++)
			{
				// Keeps only the text after the piece's last line break, since Format-Table
				// alignment is measured within a line.
				string line = pieces[i].Substring(pieces[i].LastIndexOf('\n') + 1);
				// A piece that spans a line break starts a new line, so counting restarts at 0.
				if (line.Length < pieces[i].Length) position = 0;
				// Start = running position + leading spaces. Example: pieces "\r\nName", "   Sam",
				// "   Pri" give starts 0, 8 and 15.
				starts[i] = position + line.Length - line.TrimStart(' ').Length;
				// The +1 counts the ',' that Split removed after this piece.
				position += line.Length + 1;
			}
			return starts;
		}
		
		//get Exchange Server List, for most of the shells' parameter.
		private void getServer()
		{
			comboBoxserver.Items.Clear();
			
			// Get-MailboxStatistics needs a real server, so only the other nodes get the "All
			// Mailbox Server" entry, preselected.
			if (treeViewems.SelectedNode.Text != "Get-MailboxStatistics")
			{
				comboBoxserver.Items.Add("All Mailbox Server");
				comboBoxserver.SelectedItem = "All Mailbox Server";
			}
						
			string psServerdb;
			// Format-List prints each server as "Identity : NAME|", so splitting on '|' gives one
			// element per server plus the trailing text.
			psServerdb = "Get-MailboxServer | fl @{label='Identity';expression={$_.Identity.toString()+'|'}}";
			string resultstring = RunScript(psServerdb);
			string[] resultstringarray = resultstring.Split('|');
			
			// With no servers, the split yields one element, so the loop adds nothing and only the
			// "All Mailbox Server" entry remains.
			for(int i = 0; i < resultstringarray.Length - 1; i++)
			{
				// Removes the label and the surrounding line breaks and spaces, leaving the server
				// identity.
				comboBoxserver.Items.Add(resultstringarray[i].Replace("Identity :","").Trim());
			}
			// Same drop-down widening as for the function box.
			int maxLength = comboBoxserver.Width;
			int thislength = 0;
			Graphics g = comboBoxserver.CreateGraphics(); //get the drawing object of this window
			for (int i = 0; i < comboBoxserver.Items.Count; i++)
			{
				thislength = (int)g.MeasureString(comboBoxserver.Items[i].ToString(), comboBoxserver.Font).Width;
				if (thislength > maxLength) maxLength = thislength;
			}
			g.Dispose();
			this.comboBoxserver.DropDownWidth = maxLength;
			
		}
		
		//get Database List, for most of the shells' parameter.
		private void getDatabase()
		{
			comboBoxdb.Items.Clear();
			
			// Preselected, so Get-Mailbox runs across all databases unless the user picks one.
			comboBoxdb.Items.Add("All Mailbox Database");
			comboBoxdb.SelectedItem = "All Mailbox Database";
			string tmppar = "";
			// Filters the database list to the chosen server, unless "All Mailbox Server" is
			// selected.
			if(comboBoxserver.SelectedItem.ToString() != "All Mailbox Server") tmppar = "-server '" + comboBoxserver.SelectedItem.ToString() + "'";
			string psServerdb;
			psServerdb = "Get-MailboxDatabase " + tmppar + "| fl @{label='Identity';expression={$_.Identity.toString()+'|'}}";
			string resultstring = RunScript(psServerdb);
			string[] resultstringarray = resultstring.Split('|');
			// Same parsing as getServer: the element after the last '|' is trailing text and is
			// skipped.
			for(int i = 0; i < resultstringarray.Length - 1; i++)
			{
				comboBoxdb.Items.Add(resultstringarray[i].Replace("Identity :","").Trim());
			}
			
			int maxLength = comboBoxdb.Width;
			int thislength = 0;
			Graphics g = comboBoxdb.CreateGraphics(); //get the drawing object of this window
			for (int i = 0; i < comboBoxdb.Items.Count; i++)
			{
				thislength = (int)g.MeasureString(comboBoxdb.Items[i].ToString(), comboBoxdb.Font).Width;
				if (thislength > maxLength) maxLength = thislength;
			}
			g.Dispose();
			this.comboBoxdb.DropDownWidth = maxLength;
		}
		//get the specific ps and show the result
		private void buttonrun_Click(object sender, System.EventArgs e)
		{
			try
			{
				// getPS can throw when a combo box has no selection, and formatResult can throw
				// from the script; both land in the catch.
				string psCommand = getPS();
				formatResult(psCommand);
			}
			catch (Exception ex)
			{
				// The error appears where the result would have appeared: in the custom output
				// box, or in a red label in place of the grid.
				if(treeViewems.SelectedNode.Text == "Custom Shell")
				{
					foreach(Control ctrl in splitContainer2.Panel2.Controls)
					{
						if (ctrl.Name == "customOutput")
						{
							ctrl.Text = string.Format("\r\nError in script : {0}\r\n", ex.Message);
							ctrl.ForeColor = System.Drawing.Color.Red;
							break;
						}
					}
				} else {
					splitContainer2.Panel2.Controls.Clear();
					
					Label label = new Label();
					label.Location = new Point(8,22);
					label.AutoSize = true;
					label.ForeColor = Color.Red;
					label.Text = String.Format("\r\nError in script : {0}\r\n", ex.Message);
					splitContainer2.Panel2.Controls.Add(label);
					// Unbinding clears the old report, so the export handlers see an empty grid
					// after a failed run.
					dataGridView1.DataSource = null;
				}
			}
		}
		//copy content of datagridview
		private void dataGridView1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+C does not copy.
            if((e.KeyCode == Keys.C)&&(e.Modifiers==Keys.Control))  
            {
                // The grid's ClipboardCopyMode is set to always include header text, so the copied
                // text starts with the column headers.
                Clipboard.SetText(this.dataGridView1.GetClipboardContent().GetData(DataFormats.UnicodeText, true).ToString());  
            }
        }
		//color every other row of the datagridview
		private void dataGridView1_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
		{
			if(dataGridView1.Rows.Count != 0)
			{
				// Colors the even-indexed rows (0, 2, 4...) after each binding; newly bound rows
				// start uncolored.
				for (int i = 0; i < dataGridView1.Rows.Count; i = i + 2)
				{
					dataGridView1.Rows[i].DefaultCellStyle.BackColor = Color.LightGreen;
				}
			}
		}
		//draw rows' number on every row of the datagridview
		void dataGridView1_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
		{
			// The header cell width minus 4, so with RowHeadersWidth 35 the number is
			// right-aligned in 31 px and leaves a 4 px margin.
			Rectangle rectangle = new Rectangle(e.RowBounds.Location.X,
			   e.RowBounds.Location.Y,
			   dataGridView1.RowHeadersWidth - 4,
			   e.RowBounds.Height);
			
			// RowIndex is zero-based, so the first row is labeled 1.
			TextRenderer.DrawText(e.Graphics,
			   (e.RowIndex+1).ToString(),
			   dataGridView1.RowHeadersDefaultCellStyle.Font,
			   rectangle,
			   dataGridView1.RowHeadersDefaultCellStyle.ForeColor,            
			   TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
		}
		//the tool strip menu item About's onclick method
		void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Opens a modeless window, so each click opens another one.
			About aboutForm = new About();
			aboutForm.Show();
		}
		//the tool strip menu item Feedback's onclick method
		void feedbackToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Feedback feedbackForm = new Feedback();
			feedbackForm.Show();	
		}
		//show the full function name when mouse move on the combobox
		private void comboBoxfun_MouseMove(object sender, MouseEventArgs e)
		{
			// Shows the full selected text, because an item can be wider than the closed box.
			toolTip1.SetToolTip(this.comboBoxfun, this.comboBoxfun.Text);
		}
		//show the full function name when mouse move on the combobox
		private void comboBoxdb_MouseMove(object sender, MouseEventArgs e)
		{
			toolTip2.SetToolTip(this.comboBoxdb, this.comboBoxdb.Text);
		}
		//get the db list again when user selected different exchange server
		private void comboBoxserver_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// Only the Get-Mailbox and Get-MailboxStatistics layouts have a database box, so the
			// list is refilled only for those nodes.
			if(treeViewems.SelectedNode.Text == "Get-Mailbox" || treeViewems.SelectedNode.Text == "Get-MailboxStatistics") getDatabase();
		}
		//show the full function name when mouse move on the combobox
		private void comboBoxserver_MouseMove(object sender, MouseEventArgs e)
		{
			toolTip3.SetToolTip(this.comboBoxserver, this.comboBoxserver.Text);
		}
		
		//let result can be exported to CSV format
		private void ExportToCsv(DataGridView dgv)
		{
			
			System.Windows.Forms.SaveFileDialog save = new System.Windows.Forms.SaveFileDialog();
			save.Filter="CSV Files (*.csv)|*.csv";
			save.FilterIndex=0;
			save.RestoreDirectory = true;
			// CreatePrompt asks before creating a file that does not exist yet.
			save.CreatePrompt = true;
			save.Title = "Export to CSV...";
			if (save.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				Stream myStream;
				myStream = save.OpenFile();
				// GetEncoding(0) selects the system's default ANSI code page.
				StreamWriter sw = new StreamWriter(myStream, System.Text.Encoding.GetEncoding(0));
				
				string columnTitle = "";
				try
				{
					// 写入列标题
					for (int i = 0; i < dgv.ColumnCount; i++)
					{
						// Adds a separator before every column except the first.
						if (i > 0)
						{
							columnTitle += ",";
						}
						columnTitle += dgv.Columns[i].HeaderText;
					}
					columnTitle.Remove(columnTitle.Length - 1);
					sw.WriteLine(columnTitle);
					// 写入列内容
					for (int j = 0; j < dgv.Rows.Count; j++)
					{
						string columnValue = "";
						for (int k = 0; k < dgv.Columns.Count; k++)
						{
							if (k > 0)
							{
								columnValue += ",";
							}
							// A null cell becomes an empty field between separators.
							if (dgv.Rows[j].Cells[k].Value == null)
							{
								columnValue += "";
							}
							else
							{
								string str = dgv.Rows[j].Cells[k].Value.ToString().Trim();
								// Commas inside a value become full-width commas so they do not
								// split the CSV field; for example, "a,b" is written as "a，b".
								columnValue += str.Replace(",", "，");
							}
						}
						columnValue.Remove(columnValue.Length - 1);
						sw.WriteLine(columnValue);
					}
					sw.Close();
					myStream.Close();
				}
				catch (Exception e)
				{
					MessageBox.Show(e.ToString());
				}
				finally
				{
					sw.Close();
					myStream.Close();
				}
			}
		}
		
		//let result can be exported to xml format
		public static void ExportToXML(DataGridView dataGridView)
        {
			if (dataGridView.Rows.Count == 0)
        	{
        		MessageBox.Show("No data for exporting!","Warning",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
        	}
        	else
        	{
        		// formatResult is the only code that sets a non-null DataSource, and it uses a
        		// DataTable, so the cast matches what that method binds.
        		DataTable dt = (DataTable)dataGridView.DataSource;
				// DataTable.WriteXml needs a table name; "PSResult" becomes the element name of
				// each row.
				dt.TableName = "PSResult";
	            SaveFileDialog saveDlg = new SaveFileDialog();
	            saveDlg.Filter = "XML files (*.xml)|*.xml";
				saveDlg.FilterIndex = 0;
				saveDlg.RestoreDirectory = true;
				saveDlg.Title = "Export to XML...";
	            saveDlg.FileName = null;
	            saveDlg.ShowDialog();
	            // If the dialog is cancelled, the file name stays empty and the length check below
	            // skips writing.
	            string destFilename = saveDlg.FileName;
	            if (destFilename.Length != 0)
	            {
	                dt.WriteXml(destFilename);
	            }
        	}
        }
		
		private void treeViewExport_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if(treeViewExport.SelectedNode.Text == "Export to CSV")
			{
				// Checks run in order: an empty grid warns first, then the custom shell is
				// refused, because its output is plain text and not a table.
				if(treeViewems.SelectedNode.Text != "Custom Shell" && dataGridView1.Rows.Count <= 0) {
					MessageBox.Show("No data for exporting!","Warning");
					return;
				}
				if(treeViewems.SelectedNode.Text == "Custom Shell")
				{
					MessageBox.Show("Can't export result for custom shell!","Warning");
					return;
				}
				ExportToCsv(dataGridView1);
			}
			if(treeViewExport.SelectedNode.Text == "Export to XML")
			{
				// Same checks as for CSV, written as an if/else chain.
				if(treeViewems.SelectedNode.Text != "Custom Shell" && dataGridView1.Rows.Count <= 0) {
					MessageBox.Show("No data for exporting!","Warning");
				}
				else if(treeViewems.SelectedNode.Text == "Custom Shell")
				{
					MessageBox.Show("Can't export result for custom shell!","Warning");
				}
				else
					ExportToXML(dataGridView1);
			}
			
		}
		//feedback function
		private void button1_Click(object sender, EventArgs e)
		{
			// Passes Name, E-Mail, Subject and Message in that order.
			sendFeedback(textBox1.Text, textBox2.Text, textBox3.Text, textBox4.Text);
		}
		//mail the feedback of this window's Feedback box or of the Feedback window
		internal static void sendFeedback(string sname, string semail, string ssubject, string smessage)
		{
			//the server and its account come from system.net/mailSettings in App.config
			SmtpClient sc = new SmtpClient();
			// Explicit credentials are used instead of the logged-on user's.
			sc.UseDefaultCredentials = false;
			sc.DeliveryMethod = SmtpDeliveryMethod.Network;
			// Reads the user name and password from the same mailSettings section.
			SmtpSection smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
			sc.Credentials = new System.Net.NetworkCredential(smtp.Network.UserName, smtp.Network.Password);
			
			//初始化MailMessage instance 
			MailMessage message = new MailMessage(new MailAddress("feedback.sender@mail.example"),new MailAddress("feedback.owner@mail.example")); 
			
			//邮件标题 
			message.Subject = ssubject; 
			//邮件标题编码 
			message.SubjectEncoding = System.Text.Encoding.UTF8; 
			//邮件主体
			message.Body = "Name:" + sname + "<br>FromAddress: " + semail + "<br>" + smessage; 
			//邮件主体编码 
			message.BodyEncoding = System.Text.Encoding.UTF8; 
			//设置邮件格式为html (true/false) 
			message.IsBodyHtml = true; 
			//Priority是邮件的优先级 
			message.Priority = MailPriority.High; 
			//发送邮件 
			if (sname == "" || semail == "" || ssubject == "" || smessage == "")
				MessageBox.Show("Please enter all of the feedback infomation!","Warning");
			else
			{
				// Reached only when all four fields are non-empty; if any field is empty, the
				// message built above is dropped and nothing is sent.
				try 
				{
                	// A send failure is shown as the exception message instead of the success
                	// note.
                	sc.Send(message);
                	MessageBox.Show("Email sent successfully","Note"); 
			    } 
			    catch (Exception ee) {
					MessageBox.Show(ee.Message);
			    }
			}
 			
		}
		//add the group input panel to search the DG members
		private void comboBoxfun_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// For the member report, an Identity label and a text box are placed in the slots that
			// the server controls use in the other layouts; getPS reads the box by its Name
			// "groupName".
			if (treeViewems.SelectedNode.Text == "Get-DistributionGroup" && comboBoxfun.SelectedItem.ToString() == "Display DistributionGroup Member")
			{
				Label labelgroup = new Label();
				labelgroup.Name = "labelGroup";
				labelgroup.Location = new System.Drawing.Point(124,14);
				labelgroup.Size = new System.Drawing.Size(100,17);
				labelgroup.Text = "Identity";
				labelgroup.Visible = true;
				splitContainer2.Panel1.Controls.Add(labelgroup);
				
				TextBox textbox = new TextBox();
				textbox.Name = "groupName";
				textbox.Size = new System.Drawing.Size(100,35);
			    textbox.Multiline=false;
				textbox.Location = new Point(125,32);
				textbox.Visible = true;
				ToolTip toolTip = new ToolTip();
				// A 100 ms delay makes the hint appear almost at once.
				toolTip.InitialDelay = 100;
				toolTip.SetToolTip(textbox, "Please input your Distribution Group name!");
				splitContainer2.Panel1.Controls.Add(textbox);
			}
			else {
				// Any other function removes the Identity label and box by Name, so only the
				// member report shows them.
				foreach(Control ctrl in splitContainer2.Panel1.Controls)
				{
					if (ctrl.Name == "labelGroup")
					{
						splitContainer2.Panel1.Controls.Remove(ctrl);
					}
				}
				foreach(Control ctrl in splitContainer2.Panel1.Controls)
				{
					if (ctrl.Name == "groupName")
					{
						splitContainer2.Panel1.Controls.Remove(ctrl);
					}
				}
			}
				
		}
		#endregion
		
	}
}
