/*
 * Pairs a WinForms control with handlers for its click, double-click and mouse-down events, plus a
 * query that returns which clicks to cancel.
 */
using System.Windows.Forms;

namespace BranoNex
{
	/// <summary>
	/// The four values cover cancelling the single click, the double click, both, or neither.
	/// </summary>
	public enum clickControlCancelClickMode
	{
		cancelMouseclickClick, cancelDoubleclickClick, cancelBothClicks, cancelNoClick
	}
	public interface IGallavoClickControl
	{
		System.Windows.Forms.Control clickcontrol {
			get; 
		}
		
		void ClickControlMouseClick(object sender, MouseEventArgs e);
		void ClickControlDoubleClick(object sender, MouseEventArgs e);
		void clickControlMouseDown(object sender, MouseEventArgs e);
		clickControlCancelClickMode clickControlCancelClick();
	}
}
