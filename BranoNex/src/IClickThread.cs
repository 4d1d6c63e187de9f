/*
 * Declares three handlers matching the WinForms MouseEventHandler signature, one each for click,
 * double-click and mouse-down.
 */
using System.Windows.Forms;


namespace BranoNex
{
	public interface IClickThread
	{
		
		void ClickMouseClick(object sender, MouseEventArgs e);
		void ClickDoubleClick(object sender, MouseEventArgs e);
		void ClickMouseDown(object sender, MouseEventArgs e);
	}
}
