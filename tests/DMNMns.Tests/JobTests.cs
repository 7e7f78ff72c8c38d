/*
 * These tests run the program end to end on the sample model that Fixture.Mns builds, with its
 * textures laid out in a fresh working folder. Some start the built executable as a process and
 * wait for its Python script. Others create a form and call its private methods through
 * reflection, then check the form's text boxes, the PNGs and the script it exports. Two tests
 * share Convert, and one also runs the script in Blender. The sample's numbers are traced in the
 * asserts.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace DMNMns.Tests
{
	public class JobTests
	{
		[Fact]
		public void Start_opens_VForm2_which_converts_P_MUMMY_on_Load()
		{
			string dir = Fixture.Folder();
			File.WriteAllBytes(Path.Combine(dir, @"P:\MUMMY.MNS"), Fixture.Mns());
			// on Linux a backslash is part of a name: the base name is "P:\MUMMY"
			Fixture.Textures(dir, @"P:\MUMMY", 0, 1);
			string fppy = Path.Combine(dir, @"P:\MUMMY.py");
			// No arguments are passed, so the program opens VForm2, which converts on its own. The
			// test passes only if the process is still open after writing the script.
			Assert.True(Fixture.Start(dir, "", fppy, "scene.update(1)"));
			Assert.Contains("bone.setPoseRot('Motn02', [", File.ReadAllText(fppy));
			// Texture 1 is converted to a PNG named after the model base name and placed beside
			// the script.
			Assert.True(File.Exists(Path.Combine(dir, @"P:\MUMMY_1.png")));
		}

		static string Convert(VForm2 form)
		{
			string dir = Fixture.Folder();
			string fpmns = Path.Combine(dir, "MUMMY.MNS");
			File.WriteAllBytes(fpmns, Fixture.Mns());
			Fixture.Textures(dir, "MUMMY", 0, 1);
			string dirExport = Path.Combine(dir, "export");
			Directory.CreateDirectory(dirExport);
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");	// a decimal comma must not reach the script
			try
			{
				// The finally block restores the culture even if ConvertIt throws, so no later
				// test runs under de-DE.
				Fixture.Call(form, "ConvertIt", fpmns, dirExport);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
			return dirExport;
		}

		[Fact]
		public void ConvertIt_shows_what_it_read_and_exports_pngs_and_script()
		{
			string dirExport;
			using (VForm2 form = new VForm2())
			{
				dirExport = Convert(form);
				string report = Fixture.Text(form, "tbReport");
				Assert.Contains("Mesh1 --", report);
				// The second mesh (n = 1) scales the square by 2, so corner 2 (1000, 1000, 0)
				// becomes 2000, 2000, 0.
				Assert.Contains("3DCoord(  2)    2000    2000       0", report);
				Assert.Contains("Face(  1)   0   1   2   2 0000 4001", report);
				// This is node A's row in hex: jref 2, origin 10, 20, 30, mesh at 400 (0x190) and
				// sibling at 156 (0x9C).
				Assert.Contains("0002 0000 0000 0000 0000 0000 0000000A 00000014 0000001E 00000190 0000009C 00000000", Fixture.Text(form, "tbHdr"));
				string motn = Fixture.Text(form, "tbMotn");
				Assert.StartsWith("2 3", motn);
				// 0x70 and 0xF0 are 112 and 240, the frame offsets in the motion header table.
				Assert.Contains("\t70\t34", motn);
				Assert.Contains("\tf0\t38", motn);
				// Frame f = 1, joint j = 1 gives 1500·2 = 3000, −150·1 = −150, then 300 and 1.
				Assert.Contains("(  3000,   -150,    300,      1)", Fixture.Text(form, "tbMotn2"));
			}
			Assert.True(File.Exists(Path.Combine(dirExport, "MUMMY_0.png")));
			Assert.True(File.Exists(Path.Combine(dirExport, "MUMMY_1.png")));
			string py = File.ReadAllText(Path.Combine(dirExport, "MUMMY.py"));
			// A's absolute origin is (10, 20, 30) + (100, 200, 300) = (110, 220, 330), scaled by
			// 0.0001. The tail lies 0.5 higher in Z.
			Assert.Contains("bone.AddBone('B002', 'B000', 0.011, 0.022, 0.033, 0.011, 0.022, 0.533)", py);
			Assert.Contains("bone.AddBone('B001', 'B000', 0.0101, 0.0202, 0.0303, 0.0101, 0.0202, 0.5303)", py);
			// 2000 · 0.0001 = 0.2, the mesh-1 corner traced above.
			Assert.Contains(" [0.2, 0.2, 0],", py);
			Assert.Contains("  [0, 1, 2, 3], #face0 quad", py);
			Assert.Contains("  [0, 1, 2], #face1 tri", py);
			Assert.Contains("bone.setPoseRot('Motn01', [", py);
			Assert.Contains("{'b':'B000', 'qw':     0.996043, 'qx':    0.0871424, 'qy':  0.001521075, 'qz':   0.01738598 },", py);
			Assert.Contains("bone.setPoseRot('Motn02', [", py);
		}

		[Fact]
		public void Exported_script_builds_the_model_in_Blender()
		{
			string output;
			using (VForm2 form = new VForm2())
			{
				output = Fixture.Blender(Path.Combine(Convert(form), "MUMMY.py"));
			}
			Assert.Contains("bone B000 None [0.01, 0.02, 0.03]", output);
			Assert.Contains("bone B002 B000 [0.011, 0.022, 0.033]", output);
			Assert.Contains("bone B001 B000 [0.0101, 0.0202, 0.0303]", output);
			// Each mesh sits at its bone's head and is parented to the armature. It has one vertex
			// group named after that bone, one UV layer, and a material for each texture.
			Assert.Contains("mesh MUMMY_1 4 [(4, 0), (3, 1)] [0.011, 0.022, 0.033] Armature ['B002'] 1 ['mat0', 'mat1']", output);
			Assert.Contains("mesh MUMMY_2 4 [(4, 0), (3, 1)] [0.0101, 0.0202, 0.0303] Armature ['B001'] 1 ['mat0', 'mat1']", output);
			Assert.Contains("mat mat0 ['tex0']", output);
			Assert.Contains("mat mat1 ['tex1']", output);
			// There are 12 curves: 3 bones times 4 quaternion parts. Keys fall at 0 and at the
			// first frame's duration, 10 + 0. Motn02's first frame (f = 2) gives 12.
			Assert.Contains("action Motn01 12 [0.0, 10.0] 0.996", output);
			Assert.Contains("action Motn02 12 [0.0, 12.0]", output);
		}

		[Fact]
		public void VForm_started_with_its_argument_dumps_SC_Body1_and_writes_SC_py_that_Blender_builds()
		{
			string dir = Fixture.Folder();
			// SC_Body1.bin is built by hand: model 0 has 40 vertices at 104 and 38 faces at 584,
			// and model 1 has 28 vertices at 1556 and 28 faces at 1892, each record 12 bytes.
			byte[] b = new byte[2228];
			for (int a = 0 ; a < 40 ; a ++)
			{
				Fixture.I(b, 104 + 12*a, 100*a);	// model 0's vertices, tb1
				Fixture.I(b, 108 + 12*a, -10*a);
				Fixture.I(b, 1048 + 12*a, a);	// tb1b
			}
			for (int a = 0 ; a < 38 ; a ++)
			{
				for (int k = 0 ; k < 4 ; k ++)
				{
					Fixture.H(b, 584 + 12*a + 2*k, Math.Min(a + k, 39));	// model 0's faces, tb2; the last one 37, 38, 39, 39
				}
			}
			for (int a = 0 ; a < 28 ; a ++)
			{
				Fixture.I(b, 1556 + 12*a, 100*a);	// model 1's vertices
				Fixture.I(b, 1564 + 12*a, 10*(a % 3));
				for (int k = 0 ; k < 4 ; k ++)
				{
					Fixture.H(b, 1892 + 12*a + 2*k, (a + k) % 28);
				}
			}
			File.WriteAllBytes(Path.Combine(dir, "SC_Body1.bin"), b);
			string fppy = Path.Combine(dir, "SC.py");
			Assert.True(Fixture.Start(dir, "VForm", fppy, "ya.MeshToOb('SC_1')"));
			string output = Fixture.Blender(fppy);
			// Model 0's last face repeats vertex 39, so it becomes a triangle after 37 quads. None
			// of model 1's faces repeat a vertex. Neither mesh has a parent, groups, UVs or
			// materials.
			Assert.Contains("mesh SC_0 40 [" + string.Join(", ", Enumerable.Repeat("(4, 0)", 37)) + ", (3, 0)] [0.0, 0.0, 0.0] None [] 0 []", output);
			Assert.Contains("mesh SC_1 28 [" + string.Join(", ", Enumerable.Repeat("(4, 0)", 28)) + "] [0.0, 0.0, 0.0] None [] 0 []", output);

			using (VForm form = new VForm())
			{
				// VForm_Load reads SC_Body1.bin from the current directory that Fixture.Folder
				// set. The sender passed is null.
				Fixture.Call(form, "VForm_Load", null, EventArgs.Empty);
				Assert.Contains(" 1:     100     -10       0", Fixture.Text(form, "tb1"));
				Assert.Contains("39:       0       0      39", Fixture.Text(form, "tb1b"));
				// Face 37 is 0x25, 0x26, 0x27, 0x27, followed by the two zero words of its record.
				Assert.EndsWith("0025 0026 0027 0027 0000 0000 " + Environment.NewLine, Fixture.Text(form, "tb2"));
			}
		}
	}
}
