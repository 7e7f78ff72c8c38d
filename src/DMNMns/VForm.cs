/*
 * Debug view that reads a fixed binary file from the working directory and shows two 40-row tables
 * of big-endian Int32 triples and a block of 16-bit words in hex. It then parses two meshes at
 * fixed offsets and writes them as a Python script. The nested Face and Model types read vertex
 * and face records through BER, and Ut turns the models into script text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace DMNMns
{
	public partial class VForm : Form
	{
		byte[] bin;
		MemoryStream si;
		Model mdl;

		/// <summary>
		/// One face record is six big-endian 16-bit words: four vertex indices followed by two
		/// further words, read in that order.
		/// </summary>
		private class Face
		{
			public ushort v0, v1, v2, v3;
			public ushort f0, f1;

			public Face(BER br)
			{
				v0 = br.ReadUInt16();
				v1 = br.ReadUInt16();
				v2 = br.ReadUInt16();
				v3 = br.ReadUInt16();
				f0 = br.ReadUInt16();
				f1 = br.ReadUInt16();
			}
		}

		private class Model
		{
			public SlimDX.Vector3[] alv;
			public Face[] alface;

			/// <summary>
			/// Seeks to pos0 for cnt0 vertices of three Int32 each (12 bytes), then to pos1 for
			/// cnt1 faces of 12 bytes each; the two seeks keep the blocks independent of each
			/// other's position.
			/// </summary>
			public Model(Stream si, int pos0, int cnt0, int pos1, int cnt1)
			{
				BER br = new BER(si);
				si.Position = pos0;
				alv = new SlimDX.Vector3[cnt0];
				for (int a = 0 ; a < cnt0 ; a ++)
				{
					int xx = br.ReadInt32();
					int yy = br.ReadInt32();
					int zz = br.ReadInt32();
					alv[a] = new SlimDX.Vector3(xx, yy, zz);
				}
				si.Position = pos1;
				alface = new Face[cnt1];
				for (int a = 0 ; a < cnt1 ; a ++)
				{
					alface[a] = new Face(br);
				}
			}
		}

		public VForm()
		{
			InitializeComponent();
		}

		private void VForm_Load(object sender, EventArgs e)
		{
			bin = File.ReadAllBytes("SC_Body1.bin");
			// Read-only stream over the whole file; all later reads seek it by absolute offset.
			si = new MemoryStream(bin, false);
			BER br = new BER(si);
			StringWriter sw = new StringWriter();
			si.Position = 104;
			// 40 rows of three Int32 cover 480 bytes, so this table ends at offset 584, where the
			// third dump begins.
			for (int a = 0 ; a < 40 ; a ++)
			{
				sw.Write("{0,2}: ", a);
				for (int n = 0 ; n < 3 ; n ++)
				{
					int xx = br.ReadInt32();
					sw.Write("{0,7} ", xx);
				}
				sw.WriteLine();
			}
			tb1.Text = sw.ToString();

			StringWriter sw2 = new StringWriter();
			si.Position = 1040;
			for (int a = 0 ; a < 40 ; a ++)
			{
				sw2.Write("{0,2}: ", a);
				for (int n = 0 ; n < 3 ; n ++)
				{
					int xx = br.ReadInt32();
					sw2.Write("{0,7} ", xx);
				}
				sw2.WriteLine();
			}
			tb1b.Text = sw2.ToString();

			StringWriter sw3 = new StringWriter();
			si.Position = 584;
			// The 228 words print as 38 lines of six, matching the 38 twelve-byte face records
			// parsed from the same offset below.
			for (int a = 0 ; a < 228 ; a ++)
			{
				int xx = br.ReadUInt16();
				sw3.Write("{0:x4} ", xx);
				if (5 == a%6)
				{
					sw3.WriteLine();
				}
			}
			tb2.Text = sw3.ToString();

			List<Model> alo = new List<Model>();
			mdl = new Model(si, 104, 40, 584, 38);
			alo.Add(mdl);
			mdl = new Model(si, 1556, 28, 1892, 28);
			alo.Add(mdl);
			File.WriteAllText("SC.py", Ut.Py(alo.ToArray()));
		}

		private class Ut
		{
			public static string Py(Model[] almdl)
			{
				StringWriter sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
				sw.WriteLine(Properties.Resources.Base);

				int meshRef = 0;
				// Coordinates are scaled by 0.001, so a raw value of 1500 becomes 1.5.
				float F = 0.001f;
				foreach (Model mdl in almdl)
				{
					sw.WriteLine("ya = MyMesh()");
					sw.WriteLine("ya.PrepareMesh('SC-{0}')", meshRef);
					sw.WriteLine("ya.AddCoords([");
					foreach (SlimDX.Vector3 vt in mdl.alv)
					{
						sw.WriteLine(" [{0}, {1}, {2}],", vt.X*F, vt.Y*F, vt.Z*F);
					}
					sw.WriteLine(" ])");
					sw.WriteLine("ya.AddFaces([");
					// Only the four vertex indices are written, so every face is emitted as a
					// quad.
					foreach (Face mf in mdl.alface)
					{
						sw.WriteLine(" [{0}, {1}, {2}, {3}],",
							mf.v0, mf.v1, mf.v2, mf.v3);
					}
					sw.WriteLine(" ])");
					sw.WriteLine("ya.MeshToOb('SC_{0}')", meshRef);
					meshRef ++;
				}
				return sw.ToString();
			}
		}
	}
}
