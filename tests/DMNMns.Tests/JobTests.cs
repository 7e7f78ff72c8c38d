using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace DMNMns.Tests
{
	public class JobTests
	{
		[Fact]
		public void Start_opens_VForm2_which_converts_P_MUMMY_on_Load()
		{
			string dir = Fixture.Folder();
			File.Copy(typeof(VForm2).Assembly.Location, Path.Combine(dir, "DMNMns.exe"));
			File.WriteAllBytes(Path.Combine(dir, @"P:\MUMMY.MNS"), Fixture.Mns());
			// on Linux a backslash is part of a name: the base name is "P:\MUMMY"
			Fixture.Textures(dir, @"P:\MUMMY", 0, 1);
			string fppy = Path.Combine(dir, @"P:\MUMMY.py");
			ProcessStartInfo psi = new ProcessStartInfo("mono", "DMNMns.exe");
			psi.WorkingDirectory = dir;
			psi.UseShellExecute = false;
			using (Process p = Process.Start(psi))
			{
				for (int a = 0 ; a < 600 && !(File.Exists(fppy) && File.ReadAllText(fppy).Contains("scene.update(1)")) ; a ++)
				{
					Thread.Sleep(100);
				}
				bool running = !p.HasExited;
				p.Kill();
				Assert.True(running);
			}
			Assert.Contains("bone.setPoseRot('Motn02', [", File.ReadAllText(fppy));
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
			Fixture.Call(form, "ConvertIt", fpmns, dirExport);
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
				Assert.Contains("3DCoord(  2)    2000    2000       0", report);
				Assert.Contains("Face(  1)   0   1   2   2 0000 4001", report);
				Assert.Contains("0002 0000 0000 0000 0000 0000 0000000A 00000014 0000001E 00000190 0000009C 00000000", Fixture.Text(form, "tbHdr"));
				string motn = Fixture.Text(form, "tbMotn");
				Assert.StartsWith("2 3", motn);
				Assert.Contains("\t70\t34", motn);
				Assert.Contains("\tf0\t38", motn);
				Assert.Contains("(  3000,   -150,    300,      1)", Fixture.Text(form, "tbMotn2"));
			}
			Assert.True(File.Exists(Path.Combine(dirExport, "MUMMY_0.png")));
			Assert.True(File.Exists(Path.Combine(dirExport, "MUMMY_1.png")));
			string py = File.ReadAllText(Path.Combine(dirExport, "MUMMY.py"));
			Assert.Contains("bone.AddBone('B002', 'B000', 0.011, 0.022, 0.033, 0.011, 0.022, 0.533)", py);
			Assert.Contains("bone.AddBone('B001', 'B000', 0.0101, 0.0202, 0.0303, 0.0101, 0.0202, 0.5303)", py);
			Assert.Contains(" [0.2, 0.2, 0],", py);
			Assert.Contains("  [0, 1, 2, 3], #face0 quad", py);
			Assert.Contains("  [0, 1, 2], #face1 tri", py);
			Assert.Contains("bone.setPoseRot('Motn01', [", py);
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
			Assert.Contains("mesh MUMMY_1 4 [(4, 0), (3, 1)] [0.011, 0.022, 0.033] Armature ['B002'] 1 ['mat0', 'mat1']", output);
			Assert.Contains("mesh MUMMY_2 4 [(4, 0), (3, 1)] [0.0101, 0.0202, 0.0303] Armature ['B001'] 1 ['mat0', 'mat1']", output);
			Assert.Contains("mat mat0 ['tex0']", output);
			Assert.Contains("mat mat1 ['tex1']", output);
			Assert.Contains("action Motn01 12 [0.0, 10.0] 0.996", output);
			Assert.Contains("action Motn02 12 [0.0, 12.0]", output);
		}
	}
}
