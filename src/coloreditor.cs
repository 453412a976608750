/*
 * A small labelled colour picker made of a text label, a swatch button whose back colour is the
 * value, and a help button that is shown only while Help has text. Clicking the swatch opens a
 * ColorDialog that starts on the current colour. On OK, the swatch takes the chosen colour and
 * ValueChanged is raised. The help text is kept in the help button's Tag and shown as a tooltip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ctrls
{
	/// <summary>
	/// Редактор цвета.
	/// </summary>
	public class coloreditor : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button bnHelp;
		private System.Windows.Forms.Label lbInfo;
		private System.Windows.Forms.Button bnColor;
		private System.Windows.Forms.ColorDialog colorDialog;
		private System.Windows.Forms.ToolTip toolTip;
		private System.ComponentModel.IContainer components;

		public coloreditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

		#region Component Designer generated code
		/// <summary> 
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Заполнитель конструктора компонентов 
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(coloreditor));
			this.bnHelp = new System.Windows.Forms.Button();
			this.lbInfo = new System.Windows.Forms.Label();
			this.bnColor = new System.Windows.Forms.Button();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// bnHelp
			// 
			this.bnHelp.BackColor = System.Drawing.SystemColors.Control;
			this.bnHelp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("bnHelp.BackgroundImage")));
			this.bnHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.bnHelp.Cursor = System.Windows.Forms.Cursors.Help;
			this.bnHelp.Location = new System.Drawing.Point(121, 0);
			this.bnHelp.Name = "bnHelp";
			this.bnHelp.Size = new System.Drawing.Size(19, 19);
			this.bnHelp.TabIndex = 6;
			this.bnHelp.Tag = "There is no help information";
			this.bnHelp.UseVisualStyleBackColor = false;
			this.bnHelp.Visible = false;
			this.bnHelp.Click += new System.EventHandler(this.bnHelp_Click);
			// 
			// lbInfo
			// 
			this.lbInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(204)));
			this.lbInfo.Location = new System.Drawing.Point(2, 2);
			this.lbInfo.Name = "lbInfo";
			this.lbInfo.Size = new System.Drawing.Size(134, 19);
			this.lbInfo.TabIndex = 5;
			this.lbInfo.Text = "info";
			// 
			// bnColor
			// 
			this.bnColor.BackColor = System.Drawing.Color.White;
			this.bnColor.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.bnColor.Location = new System.Drawing.Point(19, 18);
			this.bnColor.Name = "bnColor";
			this.bnColor.Size = new System.Drawing.Size(96, 22);
			this.bnColor.TabIndex = 7;
			this.bnColor.UseVisualStyleBackColor = false;
			this.bnColor.Click += new System.EventHandler(this.bnColor_Click);
			// 
			// colorDialog
			// 
			this.colorDialog.Color = System.Drawing.Color.White;
			this.colorDialog.FullOpen = true;
			// 
			// toolTip
			// 
			this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.toolTip.ToolTipTitle = "Info hint";
			// 
			// coloreditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.bnColor);
			this.Controls.Add(this.bnHelp);
			this.Controls.Add(this.lbInfo);
			this.Name = "coloreditor";
			this.Size = new System.Drawing.Size(140, 41);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

		[Category("Appearance")]
		public string Info
		{
			get
			{
				return lbInfo.Text;
			}
			set
			{
				lbInfo.Text=value;
			}
		}

		[Category("Appearance")]
		public string Help
		{
			get
			{
				return (string)bnHelp.Tag;
			}
			set
			{
				bnHelp.Tag=value;
				// Setting Help to null or to an empty string hides the button.
				bnHelp.Visible=!String.IsNullOrEmpty(value);
			}
		}

		[Category("Appearance")]
		public Color Value
		{
			get
			{
				return bnColor.BackColor;
			}
			set
			{
				bnColor.BackColor=value;
				// The event is raised on every set, even with the same colour, so a handler that
				// writes Value back would call itself again.
				raise_ValueChanged(this,null);
			}
		}
		public event EventHandler ValueChanged;

		protected void raise_ValueChanged(object sender, EventArgs e)
		{
			EventHandler handler=ValueChanged;
			if(handler!=null)
				handler(sender, e);
		}

		private void bnHelp_Click(object sender, System.EventArgs e)
		{
			// The button shows only while Help holds text. The hint stays up for 5000 ms.
			toolTip.Show(bnHelp.Tag.ToString(),bnHelp,5000);
		
		}

		private void bnColor_Click(object sender, System.EventArgs e)
		{

				// The dialog opens on the current colour. Cancel leaves the colour unchanged and
				// raises nothing.
				colorDialog.Color=bnColor.BackColor;
				if(colorDialog.ShowDialog()==DialogResult.OK)
				{
					bnColor.BackColor=colorDialog.Color;
					raise_ValueChanged(this,null);
				}
		}

	}
}
