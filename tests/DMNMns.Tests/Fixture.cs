using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace DMNMns.Tests
{
	// Test data and helpers: a small .MNS written big-endian, working folders, forms' private parts, processes
	static class Fixture
	{
		/// <summary>
		/// The motion block follows the nodes at 52, 104 and 156 and the meshes at 300, 400 and
		/// 500.
		/// </summary>
		const int MOTN = 600;
		static int[] square = { 0, 0, 0, 1000, 0, 0, 1000, 1000, 0, 0, 1000, 0 };

		// Root (jref 0) with child A (jref 2), whose sibling is B (jref 1); each mesh: a quad of texture 0 and a
		// triangle of texture 1, flipped. Two motions of two frames (types 2 to 5), the first table ends with 0, the second with -1.
		public static byte[] Mns()
		{
			byte[] b = new byte[MOTN + 48 + 64*4];
			int[] jref = { 0, 2, 1 };
			// Node offsets: the root's child A is at 104 and A's sibling B at 156. 0 ends a chain.
			int[] sib = { 0, 156, 0 };
			int[] chi = { 104, 0, 0 };
			int[] org = { 100, 200, 300, 10, 20, 30, 1, 2, 3 };
			// Two 12-byte faces: the quad 0,1,2,3 with f1 0, and the triangle 0,1,2,2 with f1
			// 0x4001 (texture 1, u mirrored).
			int[] faces = { 0, 1, 2, 3, 0, 0, 0, 1, 2, 2, 0, 0x4001 };
			I(b, 28, 52);
			I(b, 32, MOTN);
			for (int n = 0 ; n < 3 ; n ++)
			{
				// Node n sits at 52 + 52n and its mesh at 300 + 100n: a 24-byte header, four
				// vertices at +24, faces at +72.
				int at = 52 + 52*n, m = 300 + 100*n;
				H(b, at, jref[n]);
				for (int k = 0 ; k < 3 ; k ++)
				{
					I(b, at + 12 + 4*k, org[3*n + k]);
				}
				I(b, at + 24, m);
				I(b, at + 28, sib[n]);
				I(b, at + 32, chi[n]);
				H(b, m + 4, 4);
				H(b, m + 6, 2);
				I(b, m + 8, m + 24);
				I(b, m + 16, m + 72);
				for (int k = 0 ; k < 12 ; k ++)
				{
					// The square is scaled by n + 1, so mesh 1's vertex 2 is (2000, 2000, 0).
					I(b, m + 24 + 4*k, square[k]*(n + 1));
					H(b, m + 72 + 2*k, faces[k]);
				}
			}
			// Two ints skipped, 2 motions, 3 joints, tables at +24 and +36. These list frames at
			// +48 and +112, then 0, and at +176 and +240, then -1.
			int[] head = { 0, 0, 2, 3, 24, 36, 48, 112, 0, 176, 240, -1 };
			for (int k = 0 ; k < head.Length ; k ++)
			{
				I(b, MOTN + 4*k, head[k]);
			}
			for (int f = 0 ; f < 4 ; f ++)
			{
				// Frame f has duration 10 + f and type 2 + f. Joint j sits at +20 + 8j with raw
				// (1500(f + 1), -150j, 300, f).
				int at = MOTN + 48 + 64*f;
				H(b, at, 10 + f);
				H(b, at + 2, 2 + f);
				for (int j = 0 ; j < 3 ; j ++)
				{
					H(b, at + 20 + 8*j, 1500*(f + 1));
					H(b, at + 22 + 8*j, -150*j);
					H(b, at + 24 + 8*j, 300);
					H(b, at + 26 + 8*j, f);
				}
			}
			return b;
		}

		/// <summary>
		/// Big-endian 16 bits with higher bits dropped, so -150 is written FF 6A.
		/// </summary>
		public static void H(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 8);
			b[at + 1] = (byte)v;
		}

		/// <summary>
		/// Two big-endian halves, so -1 is written FF FF FF FF.
		/// </summary>
		public static void I(byte[] b, int at, int v)
		{
			H(b, at, v >> 16);
			H(b, at + 2, v);
		}

		// A new working folder, made current
		public static string Folder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "DMNMns.Tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.CurrentDirectory = dir;
			return dir;
		}

		// TEXTImage 0.bmp ... in the folder that Utdir.SelDir looks at first, from the working folder
		public static string Textures(string dir, string basename, params int[] alimg)
		{
			// On Linux the backslashes are part of a single folder name, so the folder stays
			// inside dir.
			string dirTex = Path.Combine(dir, @"H:\Proj\DMNDataFileDecoder4vb\bin\Debug\" + basename + ".MNS - Decoded");
			Directory.CreateDirectory(dirTex);
			foreach (int a in alimg)
			{
				using (Bitmap bmp = new Bitmap(2, 2))
				{
					bmp.SetPixel(0, 0, Color.Red);
					bmp.Save(Path.Combine(dirTex, string.Format("TEXTImage {0}.bmp", a)), ImageFormat.Bmp);
				}
			}
			return dirTex;
		}

		// Starts the program copied into dir, there; true when it still runs once fp holds last
		public static bool Start(string dir, string args, string fp, string last)
		{
			File.Copy(typeof(VForm2).Assembly.Location, Path.Combine(dir, "DMNMns.exe"), true);
			ProcessStartInfo psi = new ProcessStartInfo("mono", "DMNMns.exe " + args);
			psi.WorkingDirectory = dir;
			psi.UseShellExecute = false;
			psi.EnvironmentVariables["LANG"] = "de_DE.UTF-8";	// a decimal comma
			using (Process p = Process.Start(psi))
			{
				// Polls every 100 ms, for at most 60 seconds.
				for (int a = 0 ; a < 600 && !(File.Exists(fp) && File.ReadAllText(fp).Contains(last)) ; a ++)
				{
					Thread.Sleep(100);
				}
				// A form still open keeps the process alive, so an early exit or crash reads as
				// false.
				bool running = !p.HasExited;
				if (running)
				{
					p.Kill();
				}
				return running;
			}
		}

		public static object Call(object form, string name, params object[] args)
		{
			return form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
		}

		public static string Text(object form, string name)
		{
			return ((Control)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text;
		}

		// Runs the script in Blender, then prints what Blender holds
		public static string Blender(string script)
		{
			string check = Path.Combine(Path.GetDirectoryName(script), "check.py");
			File.WriteAllText(check, CHECK);
			ProcessStartInfo psi = new ProcessStartInfo("blender",
				string.Format("-b --factory-startup --python-exit-code 1 -P \"{0}\" -P \"{1}\"", script, check));
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process p = Process.Start(psi))
			{
				// Output is read to the end before WaitForExit, so a full pipe cannot stall
				// Blender.
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output.Replace("\r", "");
			}
		}

		/// <summary>
		/// 'Cube' is the default object of --factory-startup, not one the script makes.
		/// </summary>
		const string CHECK = @"import bpy
for b in (bpy.data.armatures[0].bones if bpy.data.armatures else []):
	print('bone', b.name, b.parent and b.parent.name, [round(v, 4) for v in b.head_local])
for o in bpy.data.objects:
	if o.type == 'MESH' and o.name != 'Cube':
		me = o.data
		print('mesh', o.name, len(me.vertices), [(p.loop_total, p.material_index) for p in me.polygons], [round(v, 4) for v in o.location],
			o.parent and o.parent.name, [g.name for g in o.vertex_groups], len(me.uv_layers), [m.name for m in me.materials])
for m in bpy.data.materials:
	if m.node_tree:
		print('mat', m.name, [n.image.name for n in m.node_tree.nodes if n.type == 'TEX_IMAGE'])
for a in bpy.data.actions:
	print('action', a.name, len(a.fcurves), sorted(set(k.co.x for fc in a.fcurves for k in fc.keyframe_points)), round(a.fcurves[0].keyframe_points[0].co.y, 4))
";
	}
}
