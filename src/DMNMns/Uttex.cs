/*
 * Converts numbered bitmaps in one folder to PNG files in another, named by prefix and index. It
 * stops at the first missing number and returns the new paths in index order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace DMNMns
{
	class Uttex
	{
		public static string[] Collect(string dirfrm, string dirNew, string prefix)
		{
			List<string> fpnew = new List<string>();
			for (int a = 0 ; ; a ++)
			{
				string frpic = Path.Combine(dirfrm, string.Format("TEXTImage {0}.bmp", a));
				if (!File.Exists(frpic))
				{
					break;
				}
				Bitmap bmp = (Bitmap)Image.FromFile(frpic);
				string fp_new = Path.Combine(dirNew, string.Format("{0}_{1}.png", prefix, a));
				bmp.Save(fp_new, ImageFormat.Png);
				fpnew.Add(fp_new);
			}
			return fpnew.ToArray();
		}
	}
}
