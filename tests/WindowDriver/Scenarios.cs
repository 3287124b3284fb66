using System;
using MultipleSearchReplace;
using static WindowDriver.Driver;

namespace WindowDriver
{
	/// <summary>
	/// One public static method per window test; each prints what its test checks.
	/// </summary>
	static partial class Scenarios
	{
		public static void Start()
		{
			Ui(() =>
			{
				Console.WriteLine("TITLE: " + Window.Text);
				foreach (object path in Window.lstIncludePaths.Items)
					Console.WriteLine("INCLUDE: " + path);
			});
		}
	}
}
