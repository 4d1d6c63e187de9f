/*
 * Declares a contract for a control that takes and gives text through a ListView subitem and
 * raises accept, cancel, key, mouse and other events.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using BranoNex;

namespace BranoNex
{
    public interface IGallavoCustomControl
    {
		void getTLVText(ListViewItem.ListViewSubItem subitem);
		void setTLVText(ListViewItem.ListViewSubItem subitem);

		bool incompleteEdit { get; set; }

		/// <summary>
		/// Several event delegate types are nested in GallavoListView, so every implementer depends
		/// on that class.
		/// </summary>
		event GallavoListView.GallavoListViewEventHandler gallavoListView;
		event GallavoListView.JsonEventHandler Accept;
		event GallavoListView.CancelEventHandler Cancel;
		event KeyEventHandler GallavoKeyDown;
		event MouseEventHandler GallavoDoubleClick;
		event EventHandler GallavoSpace;
		event EventHandler GallavoBefore;
		event GallavoListView.MouseEventHandlerExtra GallavoMouseDown;
	}
}
