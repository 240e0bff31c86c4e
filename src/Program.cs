using System;
using System.Windows.Forms;

namespace torleVel
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(Start());
		}

		/// <summary>
		/// Creates the main form filling the screen, as the phone's shell showed every form.
		/// </summary>
		public static rbBible Start()
		{
			rbBible form = new rbBible();
			form.FormBorderStyle = FormBorderStyle.None;
			form.StartPosition = FormStartPosition.Manual;
			form.Bounds = Screen.PrimaryScreen.Bounds;
			return form;
		}
	}
}
