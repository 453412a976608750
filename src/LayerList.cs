/*
 * An owner-drawn ListBox of 25 px layer rows. Each row shows a layer icon, the item's name clipped
 * with "..." and an eye box on the right that shows whether the layer is visible. Rows are read as
 * LayerItem, so items of any other type are not handled. A left click in the eye box flips that
 * item's Visible flag, repaints the row and raises ItemVisbleChanged with the new flag and the
 * index. DropIndex marks a target row with a 3 px bar on its top or bottom edge.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ctrls
{
	/// <summary>
	/// Data for one row: the name that is drawn and whether the eye icon shows. New items start
	/// visible.
	/// </summary>
	public class LayerItem
	{
		public string Text;
		public bool Visible;
		public LayerItem(string text)
		{
			Text=text;
			Visible=true;
		}

		/// <summary>
		/// OnDrawItem gets the row text from this method.
		/// </summary>
		public override string ToString()
		{
			return Text;
		}
	}

	/// <summary>
	/// Carries a row's new Visible flag and its index for ItemVisbleChanged.
	/// </summary>
	public class VisibleEventArgs : EventArgs
	{
		public bool Visible;
		public int Index;
		public VisibleEventArgs(bool visible, int index)
		{
			Visible=visible;
			Index=index;
		}
	}  

	/// <summary>
	/// Список слоев с отметкой видимости.
	/// </summary>
	public class LayerList : ListBox
	{

		#region Protected/Private members
		protected System.Drawing.Brush LayerItemBrush1;
		protected System.Drawing.Brush LayerItemBrush2;
		protected System.Drawing.Brush LayerItemBrush3;
		protected Image LImage;
		protected Image EImage;
		protected int drop_index;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Called by both constructors. The two row brushes span 25 px vertically, the same as
		/// ItemHeight, and the 3 px brush is used for the drop bar. If the row height changes, the
		/// brush rectangles must change with it.
		/// </summary>
		protected void initstate()
		{
			DrawMode=DrawMode.OwnerDrawFixed;
			this.DoubleBuffered=true;
			ItemHeight=25;
			LImage=null;

			LayerItemBrush1=new LinearGradientBrush(
				new Rectangle(0,0,25,25),
				Color.FromKnownColor(KnownColor.White), 
				Color.FromKnownColor(KnownColor.LightSteelBlue),
				LinearGradientMode.Vertical);

			LayerItemBrush2=new LinearGradientBrush(
				new Rectangle(0,0,25,25),
				Color.FromKnownColor(KnownColor.Menu),
				Color.FromKnownColor(KnownColor.MenuBar),
				LinearGradientMode.Vertical);

			LayerItemBrush3=new LinearGradientBrush(
				new Rectangle(0,0,25,3),
				Color.FromKnownColor(KnownColor.Menu),
				Color.FromKnownColor(KnownColor.Black),
				LinearGradientMode.Vertical);

			// -1 matches no row, so no drop bar is drawn.
			drop_index=-1;
		}

		#endregion

		#region Конструкторы
		public LayerList(System.ComponentModel.IContainer container)
		{
			// Adding the list to the container means the list is disposed together with it.
			container.Add(this);
			InitializeComponent();
			initstate();
		}

		public LayerList()
		{
			InitializeComponent();
			initstate();
		}
		
		#endregion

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
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion


		#region Public members

		[Category("Appearance")]
		public virtual Image LayerImage
		{
			get
			{
				return LImage;
			}
			set
			{
				LImage=value;
			}
		}

		[Category("Appearance")]
		public virtual Image EyeImage
		{
			get
			{
				return EImage;
			}
			set
			{
				EImage=value;
			}
		}

		[Category("Appearance")]
		public virtual int DropIndex
		{
			get
			{
				return drop_index;
			}

			set
			{
				drop_index=value;
				// Refresh repaints at once, so the drop bar follows each new value right away.
				Refresh();
			}
		}

		#endregion

		#region Events
		public event EventHandler<VisibleEventArgs> ItemVisbleChanged;

		protected void raise_ItemVisbleChanged(object sender, VisibleEventArgs e)
		{
			// Copying the handler to a local before the null check means a handler removed between
			// the check and the call cannot cause a null call.
			EventHandler<VisibleEventArgs> handler=ItemVisbleChanged;
			if(handler!=null)
				handler(sender, e);
		}
		#endregion

	
		/// <summary>
		/// The eye box of the row with these bounds, where OnDrawItem draws it and OnMouseDown
		/// looks for clicks.
		/// </summary>
		private Rectangle eyeBox(Rectangle bounds)
		{
			// Example: for a row whose Right is 200, the box spans x 177 to 196 and starts 3 px
			// below the row's top.
			return new Rectangle(bounds.Right-23,bounds.Top+3, 19,19);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			base.OnDrawItem (e);

			// When the list is empty, nothing is drawn, not even the background.
			if(Items.Count==0)
				return;
	
			if((e.State & DrawItemState.Selected)==DrawItemState.Selected)
			{
				e.Graphics.FillRectangle(
					LayerItemBrush1, e.Bounds);
			}
			else
			{
				e.Graphics.FillRectangle(
					LayerItemBrush2, e.Bounds);
			}
			//зарисовали фон
			e.Graphics.FillRectangle(LayerItemBrush2, eyeBox(e.Bounds));
			e.Graphics.DrawRectangle(
				SystemPens.ControlDark,
				eyeBox(e.Bounds));
			// The index check must come before the Items lookup, which would fail for index -1.
			if(EImage!=null &&
				e.Index!=-1 &&
				(Items[e.Index] as LayerItem).Visible)
				e.Graphics.DrawImage(EImage,
					e.Bounds.Right-21, e.Bounds.Top+5,16,16);
			e.Graphics.DrawRectangle(
				SystemPens.ControlDark,
				e.Bounds.Left-2, e.Bounds.Top, e.Bounds.Width+2, e.Bounds.Height);
			if(LImage!=null)
				e.Graphics.DrawImage(LImage, e.Bounds.Left+2, e.Bounds.Top+2,22,22); 
			if(e.Index>=0) //текст
			{
				string text=(Items[e.Index] as LayerItem).ToString();

				// The text is clipped to a 90 px box that starts 30 px in, past the 22 px icon.
				// When the full text measures over 100 px, "..." is drawn at 120 px.
				RectangleF Tr=new RectangleF(
					e.Bounds.Left+30,e.Bounds.Top+6,90,15);
				e.Graphics.DrawString(text, e.Font,
					Brushes.Black, Tr);
				SizeF ts=e.Graphics.MeasureString(
					text, e.Font);
				if(ts.Width>100)
					e.Graphics.DrawString("...",e.Font,
						Brushes.Black,e.Bounds.Left+120,
						e.Bounds.Top+6);
			}

			// No bar is drawn on the selected row. Example: with row 5 selected and DropIndex 2,
			// the bar goes on the top edge of row 2. With row 1 selected, it goes on the bottom
			// edge.
			if(e.Index==drop_index &&
				e.Index!=SelectedIndex)
			{
				if(SelectedIndex>drop_index)
				{
					e.Graphics.FillRectangle(LayerItemBrush3, 
						new Rectangle(new Point(e.Bounds.X, e.Bounds.Y),
						new Size(e.Bounds.Width, 3)));
			
				}
				else
					e.Graphics.FillRectangle(LayerItemBrush3,
						new Rectangle(new Point(e.Bounds.X,e.Bounds.Bottom-3),
						new Size(e.Bounds.Width, 3)));
				
			}
		}	

		/// <summary>
		/// A left click in a row's eye box flips that LayerItem's Visible.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			int index=IndexFromPoint(e.X, e.Y);
			// Right clicks and clicks below the last row are ignored. base.OnMouseDown has already
			// run, so selection still works as usual.
			if(e.Button!=MouseButtons.Left || index<0)
				return;
			Rectangle r=GetItemRectangle(index);
			// Only clicks inside the same eye box that OnDrawItem draws flip the flag.
			if(eyeBox(r).Contains(e.X, e.Y))
			{
				LayerItem item=Items[index] as LayerItem;
				item.Visible=!item.Visible;
				// Only the clicked row is repainted.
				Invalidate(r);
				raise_ItemVisbleChanged(this, new VisibleEventArgs(item.Visible, index));
			}
		}

	}
}
