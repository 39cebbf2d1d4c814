using System;
using System.Windows.Forms;

namespace GraphEMS
{
	/// <summary>
	/// Starts the GraphEMS window.
	/// </summary>
	internal sealed class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			Application.Run(new graphems());
		}
	}
}
