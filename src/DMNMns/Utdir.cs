/*
 * Returns the texture folder: the given directory if it exists, otherwise the folder of a bitmap
 * the user picks; cancelling the dialog throws FileNotFoundException.
 */
using System.IO;
using System.Windows.Forms;

namespace DMNMns
{
	class Utdir
	{
		public static string SelDir(string fn1, string workName, string dirMine)
		{
			if (Directory.Exists(dirMine))
			{
				return dirMine;
			}
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.FileName = fn1;
			ofd.Filter = workName+" (*.bmp)|*.bmp||";
			if (DialogResult.OK == ofd.ShowDialog())
			{
				return Path.GetDirectoryName(ofd.FileName);
			}
			throw new FileNotFoundException(fn1);
		}
	}
}
