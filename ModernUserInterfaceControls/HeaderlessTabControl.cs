using System;
using System.Windows.Forms;

/// A TabControl with no visible tab buttons, so its page content fills the whole control.
public class HeaderlessTabControl : TabControl {
	const int TCM_ADJUSTRECT = 0x1328;

	protected override void WndProc(ref Message m) {
		// Returning 1 without calling base leaves the display rectangle covering the whole
		// control, which hides the tab strip area; the designer still gets normal behaviour.
		if (m.Msg == TCM_ADJUSTRECT && !DesignMode) {
			// The rectangle is left unadjusted, so page content takes the whole area.
			m.Result = (IntPtr)1;
			return;
		}
		base.WndProc(ref m);
	}
}
