/*
 * A 64x64 joystick-like control that picks a point inside a circle of radius 30 around the centre
 * (32,32) and draws an arrow from the centre to it. Mouse clicks and drags set the pixel position,
 * refreshCoords pulls it back onto the circle if it falls outside, OnValChanged is raised and
 * paintMe redraws at once. Painting goes through an off-screen bitmap. XValue and YValue map the
 * pixel range 0..64 linearly onto MinVal..MaxVal, and their setters map back the other way.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ctrls
{
	public class XYRoll : System.Windows.Forms.UserControl
	{
		protected int Radius, XPos, YPos, iCx, iCy;
		protected double ValMin, ValMax, XPosF, YPosF;

		//рисовалки
		protected Bitmap BuffBmp;
		protected Graphics BuffG;

		protected SolidBrush FillBrush;
		protected Pen LinePen;

		//события
		public event EventHandler OnValChanged;

		protected void raise_OnValChanged(object sender, EventArgs e)
		{
			EventHandler handler=OnValChanged;
			if(handler!=null)
				handler(sender, e);
		}

		//служебные методы
		public double polarAngle(double x, double y)
		{
			// Returns an angle in [0, 2π). Example: (-1,-1) gives Atan(1)=π/4 and adds π for
			// negative x, so 5π/4. (1,-1) gives -π/4 + 2π = 7π/4. A zero vector returns 0.
			double ang;	

			if(x==0)
			{
				if(y==0)
					return 0;
				else
				{
					if(y>0)
						ang=Math.PI/2;
					else
						ang=(Math.PI*3)/2;
					return ang;
				}
			}
			ang=Math.Atan(y/x);
		
			if(x>0)
				if(y>=0)
					return ang;
				else
					return ang+Math.PI*2;
					
			return ang+Math.PI;
		}

		public void refreshCoords()
		{
			double ang;
			int x=XPos-iCx, y=YPos-iCy;

			// Comparing squared distances avoids a square root. Example: a click at (80,32) is 48
			// px from the centre, so ang=0 and the point becomes (62,32).
			if(y*y+x*x>Radius*Radius)
			{
				ang=polarAngle(x,y);
				XPos=(int)(System.Math.Cos(ang)*Radius+iCx);
				YPos=(int)(System.Math.Sin(ang)*Radius+iCy);
			}
		}

		public void paintMe()
		{
			// Draws right now on a fresh Graphics instead of waiting for an Invalidate, so a drag
			// is drawn without delay.
			Graphics gr=this.CreateGraphics();
			Rectangle re=new Rectangle(0,0,this.Width,this.Height);

			OnPaint(new PaintEventArgs(gr,re));
			gr.Dispose();
		}

		private System.Windows.Forms.ImageList images;
		private System.ComponentModel.IContainer components;

		public XYRoll()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			Width=64;
			Height=64;
			iCy=32;
			iCx=32;
			YPos=iCy;
			XPos=iCx;
			Radius=30;
			// The buffer is sized from the 64x64 set just above, and later size changes do not
			// resize it.
			BuffBmp=new Bitmap(Width,Height);
			BuffG=Graphics.FromImage(BuffBmp);
			FillBrush=new SolidBrush(Color.FromKnownColor(KnownColor.Control));

			LinePen=new Pen(Color.FromKnownColor(KnownColor.Gray),2);

			LinePen.CustomEndCap=
				new AdjustableArrowCap(4,4);
		
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				BuffG.Dispose();
				BuffBmp.Dispose();
				FillBrush.Dispose();
				LinePen.Dispose();
			}
			base.Dispose( disposing );
		}
		#region /// Required method for Designer support 
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XYRoll));
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// images
			// 
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			this.images.Images.SetKeyName(0, "color.png");
			this.images.Images.SetKeyName(1, "color1.png");
			// 
			// XYRoll
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Name = "XYRoll";
			this.Size = new System.Drawing.Size(64, 64);
			this.Enter += new System.EventHandler(this.XYRoll_Enter);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.XYRoll_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.XYRoll_MouseMove);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.XYRoll_MouseClick);
			this.Leave += new System.EventHandler(this.XYRoll_Leave);
			this.Scroll += new System.Windows.Forms.ScrollEventHandler(this.XYRoll_Scroll);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.XYRoll_Paint);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.XYRoll_MouseUp);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		private void XYRoll_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Draws the background image for the focus state, then the arrow, or a 4 px circle
			// when the point sits at the centre.
			BuffG.FillRectangle(FillBrush, 0, 0, this.Width,this.Height);
			if(!this.Focused)
				images.Draw(BuffG,0,0,0);
			else
				images.Draw(BuffG,0,0,1);
			if(XPos!=iCx||YPos!=iCy)
				BuffG.DrawLine(LinePen, iCx, iCy, XPos, YPos);
			else
				BuffG.DrawEllipse(LinePen, iCx-2,iCy-2,4,4);
			
			e.Graphics.DrawImage(BuffBmp,0,0);

		}

		private void XYRoll_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Left)
			{
				XPos=e.X;
				YPos=e.Y;
				refreshCoords();
				raise_OnValChanged(this, null);
				paintMe();
			}
		}

		private void XYRoll_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Left)
			{
				// Strict bounds mean a click at 30..34 on both axes snaps the point to the centre.
				if(e.X>iCx-3 &&e.X<iCx+3 && e.Y>iCy-3 && e.Y<iCy+3)
				{
					XPos=iCx;
					YPos=iCy;
				}
				else
				{
					XPos=e.X;
					YPos=e.Y;
					refreshCoords();
				}
				raise_OnValChanged(this, null);
			}
			paintMe();
		}

		private void XYRoll_MouseHover(object sender, System.EventArgs e)
		{
		
		}

		private void XYRoll_MouseLeave(object sender, System.EventArgs e)
		{
		
		}

		private void XYRoll_Enter(object sender, System.EventArgs e)
		{
			paintMe();
		}

		private void XYRoll_Leave(object sender, System.EventArgs e)
		{
			paintMe();
		}

		private void XYRoll_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			LinePen.Color=Color.FromKnownColor(KnownColor.Navy);
			paintMe();
		}

		private void XYRoll_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			LinePen.Color=Color.FromKnownColor(KnownColor.Gray);
			paintMe();
		}

		private void XYRoll_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{

		}

		private double toInterval(double from, double to, double val)
		{
			// A pure scale with no offset. Example: with range 0..100, XPos 48 gives (100/64)*48 =
			// 75, and the setter turns 75 back into (64/100)*75 = 48.
			return (to/from)*val;

		}

		[Category("Appearance")]
			public double XValue
		{
			get
			{
				return
					toInterval(iCx*2,ValMax-ValMin,XPos)+ValMin;
			}

			set
			{
				XPosF=value;
				XPos=(int)toInterval(ValMax-ValMin,iCx*2,value-ValMin);
				refreshCoords();
				raise_OnValChanged(this, null);
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		public double YValue
		{
			get
			{
				return toInterval(iCy*2,ValMax-ValMin,YPos)+ValMin;
			}

			set
			{
				YPosF=value;
				YPos=(int)toInterval(ValMax-ValMin,2*iCy,value-ValMin);
				refreshCoords();
				raise_OnValChanged(this, null);
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		public double MinVal
		{
			get
			{
				return ValMin;
			}
			set
			{
				// Keeps ValMin below ValMax. Both start at 0, so setting MinVal to 5 first yields
				// -1. Set MaxVal first to avoid this.
				ValMin=value<ValMax?value:ValMax-1;
				paintMe();
			}
		}

		[Category("Appearance")]
		public double MaxVal
		{
			get
			{
				return ValMax;
			}
			set
			{
				ValMax=value>ValMin?value:ValMin+1;
				paintMe();
			}
		}
		
	}

}
