/*
 * xUnit tests that put each ctrls control on a shown Form and check it through pixels of
 * DrawToBitmap snapshots, non-public fields read by reflection, and the events it raises. The
 * helpers create the host, reach members by name, call Control's protected On... methods, and pump
 * messages until a timer-driven slide stops. Colour picks run the modal ColorDialog while a
 * Windows Forms Timer on the same thread answers it. Each test disposes its host Form through
 * using, and with it the control under test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ctrls;
using Xunit;

namespace tests
{
	/// <summary>
	/// Each control on a real shown Form. Private children are pressed through their Click, mouse
	/// events go through the controls' own protected On... methods.
	/// </summary>
	public class ControlsTests
	{
		#region Helpers
		/// <summary>
		/// Show plus DoEvents creates the handles and handles pending layout and paint messages
		/// before the test reads sizes or presses anything; the caller owns and disposes the form.
		/// </summary>
		static Form Host(Control c)
		{
			Form f=new Form();
			f.ClientSize=new Size(400,300);
			f.Controls.Add(c);
			f.Show();
			Application.DoEvents();
			return f;
		}

		/// <summary>
		/// Walks up the base types because GetField with NonPublic does not return private fields
		/// declared in a base class; a name found nowhere throws MissingFieldException, so a
		/// renamed field fails the test.
		/// </summary>
		static T Field<T>(object o, string name)
		{
			for(Type t=o.GetType(); t!=null; t=t.BaseType)
			{
				FieldInfo fi=t.GetField(name, BindingFlags.NonPublic|BindingFlags.Instance);
				if(fi!=null)
					return (T)fi.GetValue(o);
			}
			throw new MissingFieldException(name);
		}

		static void On(Control c, string method, EventArgs e)
		{
			// The method is looked up on Control by exact parameter type, so OnClick needs a plain
			// EventArgs and OnMouseDown a MouseEventArgs; Invoke dispatches virtually, so the
			// control's own override runs.
			typeof(Control).GetMethod(method, BindingFlags.NonPublic|BindingFlags.Instance, null,
				new Type[]{e.GetType()}, null).Invoke(c, new object[]{e});
		}

		static MouseEventArgs Mouse(MouseButtons b, int x, int y)
		{
			// One click and a wheel delta of zero.
			return new MouseEventArgs(b, 1, x, y, 0);
		}

		/// <summary>
		/// A Windows Forms Timer ticks through the message queue, so the loop has to pump with
		/// DoEvents; after five seconds it gives up without failing and leaves the following
		/// assertions to catch a stalled slide.
		/// </summary>
		static void Until(Func<bool> done)
		{
			DateTime deadline=DateTime.Now.AddSeconds(5);
			while(!done() && DateTime.Now<deadline)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(5);
			}
		}

		/// <summary>
		/// The control as it paints itself; x and y are client coordinates.
		/// </summary>
		static Color Pixel(Bitmap b, Control c, int x, int y)
		{
			// DrawToBitmap includes the border, so client coordinates are shifted by half the
			// width difference, e.g. a 204 px control with a 200 px client area gives 2.
			int border=(c.Width-c.ClientSize.Width)/2;
			return b.GetPixel(x+border, y+border);
		}

		static Bitmap Snap(Control c)
		{
			Bitmap b=new Bitmap(c.Width, c.Height);
			c.DrawToBitmap(b, new Rectangle(0, 0, c.Width, c.Height));
			return b;
		}

		static Bitmap Solid(Color color)
		{
			// A single-colour image makes any pixel of it drawn on the control compare equal to
			// that colour.
			Bitmap b=new Bitmap(16, 16);
			using(Graphics g=Graphics.FromImage(b))
				g.Clear(color);
			return b;
		}

		static LayerList Layers()
		{
			LayerList list=new LayerList();
			list.SetBounds(0, 0, 200, 100);
			list.Items.Add(new LayerItem("Background"));
			list.Items.Add(new LayerItem("Roads"));
			list.Items.Add(new LayerItem("Labels of the smaller towns"));
			return list;
		}
		#endregion

		#region HidePanel
		[Fact]
		public void HidePanelSlidesOutAndBackOnStripClicks()
		{
			HidePanel panel=new HidePanel();
			using(Host(panel))
			{
				Panel strip=Field<Panel>(panel, "bnHide");
				Timer timer=Field<Timer>(panel, "timer");
				Assert.Equal(DockStyle.Left, panel.Dock);

				// The test expects the strip image's red channel to be 192 under the mouse and 128
				// after it leaves.
				On(strip, "OnMouseEnter", EventArgs.Empty);
				Assert.Equal(192, ((Bitmap)strip.BackgroundImage).GetPixel(0, 0).R);
				On(strip, "OnMouseLeave", EventArgs.Empty);
				Assert.Equal(128, ((Bitmap)strip.BackgroundImage).GetPixel(0, 0).R);

				// A click undocks the panel; once the timer stops, only the strip is expected to
				// remain on screen, e.g. Left -190 for a 200 px panel with a 10 px strip.
				On(strip, "OnClick", EventArgs.Empty);
				Assert.Equal(DockStyle.None, panel.Dock);
				Until(()=>!timer.Enabled);
				Assert.Equal(strip.Width-panel.Width, panel.Left);

				On(strip, "OnClick", EventArgs.Empty);
				Until(()=>!timer.Enabled);
				Assert.Equal(0, panel.Left);
				Assert.Equal(DockStyle.Left, panel.Dock);
			}
		}

		[Fact]
		public void HidePanelTurnsRoundOnAClickDuringTheSlide()
		{
			HidePanel panel=new HidePanel();
			using(Host(panel))
			{
				Panel strip=Field<Panel>(panel, "bnHide");
				Timer timer=Field<Timer>(panel, "timer");
				On(strip, "OnClick", EventArgs.Empty);
				// Waits until the panel has slid at least 20 px out, so the second click lands
				// mid-slide.
				Until(()=>panel.Left<=-20);
				On(strip, "OnClick", EventArgs.Empty);
				int least=panel.Left;
				// Records the leftmost position reached after the reversing click; staying above
				// the fully hidden position shows the panel turned back without finishing the
				// slide.
				Until(()=>
				{
					least=Math.Min(least, panel.Left);
					return !timer.Enabled;
				});
				Assert.True(least>strip.Width-panel.Width);
				Assert.Equal(0, panel.Left);
				Assert.Equal(DockStyle.Left, panel.Dock);
			}
		}
		#endregion

		#region LayerList
		[Fact]
		public void LayerListDrawsEachRow()
		{
			LayerList list=Layers();
			list.EyeImage=Solid(Color.Red);
			list.LayerImage=Solid(Color.Blue);
			((LayerItem)list.Items[1]).Visible=false;
			using(Host(list))
			{
				// Selecting row 0 before the snapshot makes it draw in the selected style.
				list.SelectedIndex=0;
				Bitmap b=Snap(list);
				for(int i=0; i<3; i++)
				{
					Rectangle r=list.GetItemRectangle(i);
					Assert.Equal(25, r.Height);
					Assert.Equal(Color.Blue.ToArgb(), Pixel(b, list, r.Left+12, r.Top+12).ToArgb());
					// The eye image is expected only on rows whose item is Visible; row 1 is
					// hidden above.
					Assert.Equal(i!=1, Pixel(b, list, r.Right-13, r.Top+12).ToArgb()==Color.Red.ToArgb());
				}
				// The selected row has its own gradient.
				Rectangle r0=list.GetItemRectangle(0), r1=list.GetItemRectangle(1);
				Assert.NotEqual(Pixel(b, list, r0.Left+26, r0.Top+20), Pixel(b, list, r1.Left+26, r1.Top+20));
				// "..." only after a text wider than 100 px.
				Rectangle dots=new Rectangle(121, 6, 14, 15);
				// The short text "Roads" leaves the dots area blank, while the long third text
				// must be cut off with dark dots.
				Assert.False(Dark(b, list, dots.Left, r1.Top+dots.Top, dots.Size));
				Assert.True(Dark(b, list, dots.Left, list.GetItemRectangle(2).Top+dots.Top, dots.Size));
			}
		}

		[Fact]
		public void LayerListDropMarkerFacesTheSelectedRow()
		{
			LayerList list=Layers();
			using(Host(list))
			{
				int drawn=0;
				list.DrawItem+=delegate{drawn++;};
				list.SelectedIndex=2;
				// The count is reset after selecting, so only redraws caused by setting DropIndex
				// are counted.
				drawn=0;
				list.DropIndex=0;
				Assert.True(drawn>0);
				// With the selection below the target, the bar goes on the top edge of the target
				// row; with the selection above, it goes on the bottom edge.
				Assert.Equal("top 0", Markers(list));

				list.SelectedIndex=0;
				list.DropIndex=2;
				Assert.Equal("bottom 2", Markers(list));

				// Dropping onto the selected row itself, or DropIndex -1, draws no bar.
				list.DropIndex=0;
				Assert.Equal("", Markers(list));
				list.DropIndex=-1;
				Assert.Equal("", Markers(list));
			}
		}

		/// <summary>
		/// Where the 3-px bar is drawn, found by its near-black line.
		/// </summary>
		static string Markers(LayerList list)
		{
			Bitmap b=Snap(list);
			List<string> found=new List<string>();
			for(int i=0; i<list.Items.Count; i++)
			{
				Rectangle r=list.GetItemRectangle(i);
				// Samples a 1×3 px column 60 px into the row at its top and bottom edges; the
				// result is a comma-joined list such as "top 0", or "" when none is found.
				if(Dark(b, list, r.Left+60, r.Top, new Size(1, 3)))
					found.Add("top "+i);
				if(Dark(b, list, r.Left+60, r.Bottom-3, new Size(1, 3)))
					found.Add("bottom "+i);
			}
			return String.Join(",", found);
		}

		/// <summary>
		/// Whether any pixel of the area at x, y is near black.
		/// </summary>
		static bool Dark(Bitmap b, Control c, int x, int y, Size area)
		{
			for(int i=0; i<area.Width; i++)
				for(int j=0; j<area.Height; j++)
					if(Pixel(b, c, x+i, y+j).GetBrightness()<0.25)
						return true;
			return false;
		}

		[Fact]
		public void LayerListEyeClickTogglesVisibility()
		{
			LayerList list=Layers();
			using(Host(list))
			{
				List<string> raised=new List<string>();
				list.ItemVisbleChanged+=delegate(object sender, VisibleEventArgs e)
				{
					raised.Add(e.Visible+" "+e.Index);
				};
				Rectangle r=list.GetItemRectangle(1);
				LayerItem item=(LayerItem)list.Items[1];

				// Pressing at the eye position toggles row 1 each time and raises one event with
				// the new state and the row index.
				On(list, "OnMouseDown", Mouse(MouseButtons.Left, r.Right-13, r.Top+12));
				Assert.False(item.Visible);
				On(list, "OnMouseDown", Mouse(MouseButtons.Left, r.Right-13, r.Top+12));
				Assert.True(item.Visible);
				Assert.Equal(new[]{"False 1", "True 1"}, raised);

				// The text selects the row and toggles nothing; below the last row nothing happens.
				On(list, "OnMouseDown", Mouse(MouseButtons.Left, r.Left+40, r.Top+12));
				// Three 25 px rows end at y 75, so y 90 is below the last row.
				On(list, "OnMouseDown", Mouse(MouseButtons.Left, r.Right-13, 90));
				Assert.Equal(1, list.SelectedIndex);
				Assert.Equal(2, raised.Count);
				Assert.True(((LayerItem)list.Items[2]).Visible);
			}
		}
		#endregion

		#region XYRoll
		[Fact]
		public void XYRollPicksThePointUnderTheMouse()
		{
			List<string> raised=new List<string>();
			XYRoll roll=new XYRoll();
			roll.MaxVal=100;
			roll.MinVal=-100;
			roll.OnValChanged+=delegate{raised.Add(roll.XValue+" "+roll.YValue);};
			using(Host(roll))
			{
				// The point is painted at once, not at the next expose.
				int painted=0;
				roll.Paint+=delegate{painted++;};
				// 64 px span -100..100: a pixel is 3.125.
				On(roll, "OnMouseClick", Mouse(MouseButtons.Left, 42, 22));
				Assert.True(painted>0);
				// Outside the circle: pulled onto the rim at 45 degrees, 53 = 32 + (int)(30 cos 45).
				On(roll, "OnMouseClick", Mouse(MouseButtons.Left, 100, 100));
				// Within 2 px of the centre: snapped to it.
				On(roll, "OnMouseClick", Mouse(MouseButtons.Left, 34, 30));
				On(roll, "OnMouseMove", Mouse(MouseButtons.Left, 40, 44));
				On(roll, "OnMouseMove", Mouse(MouseButtons.None, 10, 10));
				On(roll, "OnMouseClick", Mouse(MouseButtons.Right, 10, 10));
				// 31.25 and -31.25 are (42-32)×3.125 and (22-32)×3.125, so y grows downward;
				// 65.625 is 21 px; the last value is the move to 40,44, i.e. 8 and 12 px, while
				// the move without a button and the right click add nothing.
				Assert.Equal(new[]{"31.25 -31.25", "65.625 65.625", "0 0", "25 37.5"}, raised);

				// The arrow from the centre to the point is navy while the button is down.
				On(roll, "OnMouseDown", Mouse(MouseButtons.Left, 40, 44));
				// 36,38 lies halfway along the line from the centre 32,32 to the point 40,44.
				Assert.Equal(Color.Navy.ToArgb(), Snap(roll).GetPixel(36, 38).ToArgb());
				On(roll, "OnMouseUp", Mouse(MouseButtons.Left, 40, 44));
				Assert.Equal(Color.Gray.ToArgb(), Snap(roll).GetPixel(36, 38).ToArgb());
			}
		}

		[Fact]
		public void XYRollValuesReadBackInTheRange()
		{
			List<string> raised=new List<string>();
			XYRoll roll=new XYRoll();
			roll.OnValChanged+=delegate{raised.Add("changed");};
			using(Host(roll))
			{
				roll.MaxVal=100;
				roll.MinVal=0;
				roll.XValue=50;
				roll.YValue=50;
				Assert.Equal(50, roll.XValue);
				Assert.Equal(50, roll.YValue);
				// A set value is expected to read back up to one pixel (100/64) lower; 50 falls
				// exactly on a pixel.
				roll.XValue=75;
				Assert.InRange(roll.XValue, 75-100/64.0, 75);
				// One event for each of the three sets.
				Assert.Equal(3, raised.Count);
				// Outside the circle: onto the rim, 62 px.
				roll.XValue=1000;
				// 62 px × 100/64 = 96.875.
				Assert.Equal(96.875, roll.XValue);

				// A MinVal at or above MaxVal is expected to end at 99, and a MaxVal below MinVal
				// to leave 100.
				roll.MinVal=150;
				Assert.Equal(99, roll.MinVal);
				roll.MaxVal=50;
				Assert.Equal(100, roll.MaxVal);
			}
		}
		#endregion

		#region coloreditor
		/// <summary>
		/// Clicks the colour button; while the ColorDialog is open, picks colour and presses the
		/// dialog's button named by answer.
		/// </summary>
		static void PickColour(coloreditor editor, Color colour, string answer)
		{
			ColorDialog dialog=Field<ColorDialog>(editor, "colorDialog");
			// ShowDialog runs its own message loop, so this timer, started before the click, still
			// ticks while the dialog is open.
			Timer timer=new Timer();
			timer.Interval=100;
			timer.Tick+=delegate
			{
				Form open=Field<Form>(dialog, "form");
				if(!open.Visible)
					return;
				// The timer is stopped before pressing, so a later tick cannot press a second
				// time.
				timer.Stop();
				dialog.Color=colour;
				foreach(Control c in open.Controls)
					if(c is Button && c.Text==answer)
						((Button)c).PerformClick();
			};
			timer.Start();
			Field<Button>(editor, "bnColor").PerformClick();
			// PerformClick returns only after the dialog has closed, so the timer can be disposed
			// here.
			timer.Dispose();
		}

		[Fact]
		public void ColoreditorPicksAColourThroughTheDialog()
		{
			coloreditor editor=new coloreditor();
			using(Host(editor))
			{
				int raised=0;
				// Set before the handler is attached, so this change is not counted.
				editor.Value=Color.White;
				editor.ValueChanged+=delegate{raised++;};

				// Cancel must leave the value unchanged and raise nothing.
				PickColour(editor, Color.Red, "Cancel");
				Assert.Equal(Color.White.ToArgb(), editor.Value.ToArgb());
				Assert.Equal(0, raised);

				PickColour(editor, Color.Red, "OK");
				Assert.Equal(Color.Red.ToArgb(), editor.Value.ToArgb());
				Assert.Equal(1, raised);

				// Setting Value from code raises ValueChanged as well.
				editor.Value=Color.Blue;
				Assert.Equal(2, raised);
			}
		}

		[Fact]
		public void ColoreditorShowsInfoAndHelp()
		{
			coloreditor editor=new coloreditor();
			using(Host(editor))
			{
				Button help=Field<Button>(editor, "bnHelp");
				editor.Info="Line colour";
				Assert.Equal("Line colour", Field<Label>(editor, "lbInfo").Text);
				// With no help text set, the help button stays hidden.
				Assert.False(help.Visible);

				editor.Help="Pick the line colour.";
				Assert.True(help.Visible);
				help.PerformClick();
				// The tooltip's text and visibility are read from its non-public window field.
				Control tip=Field<Control>(Field<ToolTip>(editor, "toolTip"), "tooltip_window");
				Assert.Equal("Pick the line colour.", tip.Text);
				Assert.True(tip.Visible);

				// Clearing Help to null hides the button again.
				editor.Help=null;
				Assert.False(help.Visible);
			}
		}
		#endregion
	}
}
