/*
 * Sets up a demo window with a HidePanel, a LayerList, an XYRoll and a coloreditor, and logs the
 * list's visibility changes, the roll's values and the editor's colour to the console. Main
 * configures each control, adds the host's half of drag-and-drop to the list, adds all four to the
 * form and then blocks in Application.Run until the form is closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ctrls;

namespace example
{
	/// <summary>
	/// Puts the four controls on one form and prints each event they raise.
	/// </summary>
	class Program
	{
		/// <summary>
		/// Windows Forms and the OLE drag-and-drop started by DoDragDrop need a single-threaded
		/// apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Form form=new Form();
			form.Text="ctrls";
			form.ClientSize=new Size(480,300);

			HidePanel panel=new HidePanel();
			panel.BackColor=Color.LightSteelBlue;

			LayerList list=new LayerList();
			list.SetBounds(220,10,150,100);
			list.EyeImage=SystemIcons.Information.ToBitmap();
			list.LayerImage=SystemIcons.Application.ToBitmap();
			list.Items.Add(new LayerItem("Background"));
			list.Items.Add(new LayerItem("Roads"));
			list.Items.Add(new LayerItem("Labels of the smaller towns"));
			// The host's part of a drag: the selected row is dragged, and the row under the held
			// left button gets the drop marker.
			list.AllowDrop=true;
			list.MouseMove+=delegate(object sender, MouseEventArgs e)
			{
				if(e.Button==MouseButtons.Left && list.SelectedItem!=null)
				{
					// DoDragDrop is modal and returns only when the drag is dropped or cancelled,
					// so the next line clears the marker after the drag ends.
					list.DoDragDrop(list.SelectedItem, DragDropEffects.Move);
					list.DropIndex=-1;
				}
			};
			list.DragOver+=delegate(object sender, DragEventArgs e)
			{
				// Accepting a move at every point keeps the cursor from showing the no-drop sign
				// anywhere over the list.
				e.Effect=DragDropEffects.Move;
				// DragEventArgs carries screen coordinates, so they are converted to client
				// coordinates before looking up the row.
				list.DropIndex=list.IndexFromPoint(list.PointToClient(new Point(e.X, e.Y)));
			};
			list.ItemVisbleChanged+=delegate(object sender, VisibleEventArgs e)
			{
				Console.WriteLine("ItemVisbleChanged Visible="+e.Visible+" Index="+e.Index);
			};

			XYRoll roll=new XYRoll();
			roll.Location=new Point(220,130);
			roll.MaxVal=100;
			roll.MinVal=-100;
			roll.OnValChanged+=delegate
			{
				Console.WriteLine("OnValChanged XValue="+roll.XValue+" YValue="+roll.YValue);
			};

			coloreditor editor=new coloreditor();
			editor.Location=new Point(300,130);
			editor.Info="Line colour";
			editor.Help="Click the colour to change it.";
			editor.Value=Color.SteelBlue;
			editor.ValueChanged+=delegate
			{
				Console.WriteLine("ValueChanged Value="+editor.Value);
			};

			form.Controls.AddRange(new Control[]{list, roll, editor, panel});
			Application.Run(form);
		}
	}
}
