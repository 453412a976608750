/*
 * A panel docked to the left edge that slides out of view and back when its narrow right-hand
 * strip is clicked. A click undocks the panel, flips the hiding flag and starts a 33 ms timer.
 * Each tick moves the panel 10 px until only the strip is left showing, or until it is back at
 * Left 0, where it docks to the left again. The strip switches between its two images as the mouse
 * enters and leaves it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ctrls
{
	/// <summary>
	/// Выдвижная панелька. Сильно заточено под растолковник.
	/// </summary>
	public class HidePanel : System.Windows.Forms.UserControl
	{
		protected bool hiding;	//true - hide; false - show;
		protected int zindex;	//индекс, под которым хранится ссылка на объект, 
		//для его последующего извлечения.;
		private System.Windows.Forms.Panel bnHide;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.ImageList images;
		private System.ComponentModel.IContainer components;
		public HidePanel()
		{
			InitializeComponent();
			bnHide.BackgroundImage = images.Images[1];
			Dock = DockStyle.Left;
			hiding = false;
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
		
		/// <summary> 
		/// Обязательный метод для поддержки конструктора - не стоит 
		/// изменять содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HidePanel));
			this.bnHide = new System.Windows.Forms.Panel();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// bnHide
			// 
			this.bnHide.Dock = System.Windows.Forms.DockStyle.Right;
			this.bnHide.Location = new System.Drawing.Point(176, 0);
			this.bnHide.Name = "bnHide";
			this.bnHide.Size = new System.Drawing.Size(7, 298);
			this.bnHide.TabIndex = 0;
			this.bnHide.MouseLeave += new System.EventHandler(this.bnHide_MouseLeave);
			this.bnHide.Click += new System.EventHandler(this.bnHide_Click);
			this.bnHide.MouseEnter += new System.EventHandler(this.bnHide_MouseEnter);
			// 
			// images
			// 
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			this.images.Images.SetKeyName(0, "bar_light.png");
			this.images.Images.SetKeyName(1, "bar.png");
			// 
			// timer
			// 
			this.timer.Interval = 33;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// HidePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.bnHide);
			this.Name = "HidePanel";
			this.Size = new System.Drawing.Size(183, 298);
			this.ResumeLayout(false);
		}
		#endregion

		#endregion

		private void bnHide_MouseEnter(object sender, System.EventArgs e)
		{
			bnHide.BackgroundImage = images.Images[0];

		}

		private void bnHide_MouseLeave(object sender, System.EventArgs e)
		{
			bnHide.BackgroundImage = images.Images[1];
		}

		private void bnHide_Click(object sender, System.EventArgs e)
		{
			// A docked control has its position set by layout, so the panel is undocked before the
			// timer starts moving Left.
			Dock=DockStyle.None;
			BringToFront();
			// Each click reverses the direction, so a click in the middle of a slide turns the
			// panel back from where it is.
			hiding=!hiding;
			timer.Enabled=true;
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			if(hiding)
			{
				Left-=10;
				// Stops when only the strip is visible: with the 183 px panel and 7 px strip, Left
				// ends at -176.
				if(Left<=bnHide.Width-this.Width)
				{
					Left=bnHide.Width-this.Width;
					timer.Enabled=false;

				}
			}
			else
			{
				Left+=10;
				if(Left>=0)
				{
					Left=0;
					// The panel docks to the left again only once it is fully shown.
					Dock=DockStyle.Left;
					timer.Enabled=false;
				}

			}

		}
	}
}
