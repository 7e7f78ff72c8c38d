/*
 * Main window. On load it converts a fixed .MNS path if that file exists, and the menu item
 * converts a user-chosen .MNS into an export folder and then opens that folder. ConvertIt parses
 * the file into Mns, lists each mesh's coordinates and faces, and writes the Python script along
 * with PNG copies of the textures. It then re-reads the same stream by raw offsets to dump
 * per-mesh header fields and motion records in hex. The si and mns fields hold the last converted
 * file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SlimDX;

namespace DMNMns
{
	public partial class VForm2 : Form
	{
		MemoryStream si;
		Mns mns;

		string fpmns = @"P:\MUMMY.MNS";

		public VForm2()
		{
			InitializeComponent();
		}

		private void VForm2_Load(object sender, EventArgs e)
		{
			if (File.Exists(fpmns))
			{
				ConvertIt(fpmns, Application.StartupPath);
			}
		}

		private void ConvertIt(string fpmns, string dirSave)
		{
			// The whole file is held in memory, so the hex dumps below can seek freely on the same
			// stream after Mns has parsed it.
			si = new MemoryStream(File.ReadAllBytes(fpmns));
			mns = new Mns(si);
			StringWriter sw1 = new StringWriter();
			for (int ia = 0 ; ia < mns.alMesh.Count ; ia ++)
			{
				sw1.WriteLine();
				sw1.WriteLine("Mesh{0} --", ia);
				MnsMesh ms = mns.alMesh[ia];
				for (int ip = 0 ; ip < ms.al3d.Count ; ip ++)
				{
					Vector3 vt = ms.al3d[ip];
					sw1.WriteLine("3DCoord({0,3}) {1,7} {2,7} {3,7}",
						ip, vt.X, vt.Y, vt.Z);
				}
				for (int ip = 0 ; ip < ms.alface.Count ; ip ++)
				{
					MeshFace mf = ms.alface[ip];
					sw1.WriteLine("Face({0,3}) {1,3} {2,3} {3,3} {4,3} {5:x4} {6:x4}",
						ip, mf.Vert0, mf.Vert1, mf.Vert2, mf.Vert3, mf.f0, mf.f1);
				}
			}
			tbReport.Text = sw1.ToString();
			string basename = Path.GetFileNameWithoutExtension(fpmns);
			// Textures are copied first because the script embeds their new PNG paths. If SelDir
			// throws, the exception propagates before WriteAllText runs, so no script file is
			// written.
			File.WriteAllText(Path.Combine(dirSave, basename+".py"),
				Exporter.Py(mns, basename, Uttex.Collect(
				Utdir.SelDir(@"TEXTImage 0.bmp", basename+".MNS - Decoded", @"H:\Proj\DMNDataFileDecoder4vb\bin\Debug\"+basename+".MNS - Decoded"),
				dirSave, basename))
				, Encoding.ASCII);

			StringWriter sw2 = new StringWriter();
			BER br = new BER(si);
			sw2.WriteLine("                              x        y        z        off1     sub-off1 sub-off2                               off?");
			for (int ia = 0 ; ia < mns.alMesh.Count ; ia ++)
			{
				// Per-mesh header records are 52 bytes apart starting at 52, so mesh 2 is read at
				// 156; the reads below consume 6×2 + 6×4 + 6×2 + 4 = 52 bytes.
				si.Position = 52 + 52*ia;
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadInt32().ToString("X8") + " ");
				sw2.Write(br.ReadInt32().ToString("X8") + " ");
				sw2.Write(br.ReadInt32().ToString("X8") + " ");
				int offsby;
				// The fourth Int32 is kept as an absolute offset, and the four bytes found there
				// are shown after the bar.
				sw2.Write((offsby = br.ReadInt32()).ToString("X8") + " ");
				sw2.Write(br.ReadInt32().ToString("X8") + " ");
				sw2.Write(br.ReadInt32().ToString("X8") + " ");
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadUInt16().ToString("X4") + " ");
				sw2.Write(br.ReadInt32().ToString("X8") + " ");

				sw2.Write("|");

				si.Position = offsby;
				sw2.Write(br.ReadByte().ToString("X2") + " ");
				sw2.Write(br.ReadByte().ToString("X2") + " ");
				sw2.Write(br.ReadByte().ToString("X2") + " ");
				sw2.Write(br.ReadByte().ToString("X2") + " ");

				sw2.WriteLine();
			}
			tbHdr.Text = sw2.ToString();

			StringWriter sw3 = new StringWriter();
			BER br2 = new BER(si);
			// Offset 32 holds the position of the motion block. The block's third and fourth Int32
			// give the motion and mesh counts, and a table of per-motion offsets follows at +16.
			si.Position = 32;
			int offMotn = br2.ReadInt32();
			si.Position = offMotn;
			br2.ReadInt32();
			br2.ReadInt32();
			int cntMotn = br2.ReadInt32();
			int cntMesh = br2.ReadInt32();
			sw3.WriteLine("{0} {1}", cntMotn, cntMesh);
			sw3.WriteLine();
			for (int ia = 0 ; ia < cntMotn ; ia ++)
			{
				si.Position = offMotn+16+ia*4;
				int offFrame = br2.ReadInt32();
				sw3.WriteLine("{0:x}", offFrame);
				// Each motion's frame list holds Int32 offsets relative to the motion block, read
				// until a 0 or all-ones entry ends it.
				for (int ib = 0 ; ; ib ++)
				{
					si.Position = offMotn + offFrame + ib*4;
					int offMe = br2.ReadInt32();
					si.Position = offMotn + offMe;
					if (offMe == 0 || offMe == unchecked((int)0xffffffff))
					{	// empty space
						break;
					}
					ushort usA = br2.ReadUInt16();
					ushort usB = br2.ReadUInt16();
					// Record size in bytes is 20 plus 8 per mesh, plus 4, 8 or 12 for usB 2, 3, or
					// 4 and 5: with 3 meshes and usB 3 that is 20+24+8 = 52.
					int byrest = 20 + 8*cntMesh;
					if (usB == 2)
					{
						byrest += 4;
					}
					if (usB == 3)
					{
						byrest += 8;
					}
					if (usB == 4)
					{
						byrest += 12;
					}
					if (usB == 5)
					{
						byrest += 12;
					}
					sw3.WriteLine("\t{0:x}\t{1:x}", offMe, byrest);
					sw3.Write("\t\t");
					sw3.Write("{0:x4} ", usA);
					sw3.Write("{0:x4} ", usB);
					// usA and usB already used two words, hence byrest/2-2: a 52-byte record
					// prints 24 more words.
					for (int ic = 0 ; ic < byrest/2-2 ; ic ++)
					{
						int word = br2.ReadUInt16();
						sw3.Write("{0:x4} ", word);
					}
					sw3.WriteLine();
				}
			}
			tbMotn.Text = sw3.ToString();

			StringWriter mots = new StringWriter();
			// Lists each parsed motion entry's joints using their ToString, one entry per line.
			foreach (MotnEnt[] alEnt in mns.motn.alalEnt)
			{
				mots.WriteLine("");
				foreach (MotnEnt me in alEnt)
				{
					mots.Write(" ");
					foreach (MotnJnt mj in me.alJnt)
					{
						mots.Write("({0}) ", mj);
					}
					mots.WriteLine();
				}
			}
			tbMotn2.Text = mots.ToString();
		}

		private void convertMnsTsmi_Click(object sender, EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "*.mns|*.mns||";
			if (DialogResult.OK == ofd.ShowDialog(this))
			{
				string dirExport = Path.Combine(Application.StartupPath, "export");
				// CreateDirectory does nothing if the folder already exists, so repeated
				// conversions reuse it and overwrite the script of the same name.
				Directory.CreateDirectory(dirExport);
				ConvertIt(ofd.FileName, dirExport);
				// Opens the export folder in the shell once conversion finishes.
				Process.Start(dirExport);
			}
		}
	}
}
