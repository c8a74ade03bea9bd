/*
 * Shows a text in a plain Windows Forms message box.
 */
using System.Windows.Forms;


namespace Utilities
{
	public class Checksums
	{
		// Show message box
		public static void ShowMessage(string e)
		{
			MessageBox.Show(e);
		}
	}
}
