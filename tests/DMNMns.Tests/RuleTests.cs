/*
 * These tests check single rules of the MNS reader and exporter. They feed the sample from
 * Fixture.Mns, or a few hand-made bytes, straight to Mns, MotnEnt, BER, MeshFace, Exporter.Py or
 * Uttex.Collect, with no form involved.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;

namespace DMNMns.Tests
{
	public class RuleTests
	{
		static Mns Parse(byte[] b)
		{
			return new Mns(new MemoryStream(b));
		}

		[Fact]
		public void Tree_walk_adds_origins_down_the_tree_and_a_sibling_keeps_the_parent()
		{
			Mns mns = Parse(Fixture.Mns());
			Assert.Equal(new[] { 0, 2, 1 }, mns.alJnt.Select(j => j.jref));
			Assert.Null(mns.alJnt[0].parent);
			// The walk visits A (the child) before B (its sibling), and both get the root as
			// parent.
			Assert.Same(mns.alJnt[0], mns.alJnt[1].parent);
			Assert.Same(mns.alJnt[0], mns.alJnt[2].parent);
			// A's origin (10, 20, 30) plus the root's (100, 200, 300).
			Assert.Equal(new float[] { 110, 220, 330 }, new[] { mns.alJnt[1].absOrg.X, mns.alJnt[1].absOrg.Y, mns.alJnt[1].absOrg.Z });
			Assert.Equal(new float[] { 101, 202, 303 }, new[] { mns.alMesh[2].absOrg.X, mns.alMesh[2].absOrg.Y, mns.alMesh[2].absOrg.Z });
			Assert.Same(mns.alJnt[2], mns.alMesh[2].parentJnt);
		}

		[Fact]
		public void A_node_read_twice_throws()
		{
			byte[] b = Fixture.Mns();
			// Offset 156 is node B and +28 is its sibling field. Pointing it at 52 leads the walk
			// back to the root.
			Fixture.I(b, 156 + 28, 52);	// B's sibling is the root
			Assert.Throws<InvalidDataException>(() => Parse(b));
		}

		[Fact]
		public void Motion_tables_end_at_0_and_at_minus_1()
		{
			MeshMotn motn = Parse(Fixture.Mns()).motn;
			Assert.Equal(new[] { 2, 2 }, motn.alalEnt.Select(a => a.Length));
			MotnEnt me = motn.alalEnt[1][1];
			// Frame f = 3: duration 10 + 3 = 13, and joint 1 holds 1500·4 = 6000, −150, 300, 3.
			Assert.Equal(13, me.Duration);
			Assert.Equal("  6000,   -150,    300,      3", me.alJnt[1].ToString());
		}

		[Theory]
		[InlineData(1, 0)]
		[InlineData(2, 4)]
		[InlineData(3, 8)]
		[InlineData(4, 12)]
		[InlineData(5, 12)]
		public void A_frame_reads_the_extra_bytes_of_its_type(int type, int extra)
		{
			// 20 header bytes, 8 for the one joint, the type's extra bytes, and 4 spare bytes. The
			// final position shows the spare bytes were left unread.
			byte[] b = new byte[20 + 8 + extra + 4];
			Fixture.H(b, 2, type);
			MemoryStream si = new MemoryStream(b);
			new MotnEnt(new BER(si), 1);
			Assert.Equal(28 + extra, si.Position);
		}

		[Fact]
		public void BER_reads_big_endian_and_throws_at_the_end()
		{
			BER br = new BER(new MemoryStream(new byte[] { 0xFF, 0xFE, 0xFF, 0xFE, 1, 2, 3, 4, 5 }));
			Assert.Equal(-2, br.ReadInt16());
			Assert.Equal(0xFFFE, br.ReadUInt16());
			Assert.Equal(0x01020304, br.ReadInt32());
			// Only one byte is left.
			Assert.Throws<EndOfStreamException>(() => br.ReadInt32());
		}

		static string Corners(int v0, int v1, int v2, int v3, int f1)
		{
			byte[] b = new byte[12];
			int[] alv = { v0, v1, v2, v3, 0, f1 };
			for (int a = 0 ; a < 6 ; a ++)
			{
				Fixture.H(b, 2*a, alv[a]);
			}
			MeshFace mf = new MeshFace(new BER(new MemoryStream(b)));
			return mf.TextureIndex + ":" + string.Join(" ", mf.MeshVerts.Select(mv => mv.vi + "=" + mv.tex.X + "," + mv.tex.Y));
		}

		[Fact]
		public void A_repeated_vertex_makes_a_triangle_and_the_flip_mirrors_the_texture()
		{
			// Bit 0x4000 mirrors the texture's X coordinate. In all three cases the texture index
			// equals the low byte of the flags. A vertex repeated as the third corner collapses
			// the face to 4, 5, 6.
			Assert.Equal("5:0=0,1 1=1,1 2=1,0 3=0,0", Corners(0, 1, 2, 3, 0x0005));
			Assert.Equal("5:0=1,1 1=0,1 2=0,0 3=1,0", Corners(0, 1, 2, 3, 0x4005));
			Assert.Equal("1:4=1,0 5=0,0 6=1,1", Corners(4, 5, 4, 6, 0xC101));
		}

		[Fact]
		public void Exporter_refuses_a_face_of_fewer_than_3_vertices()
		{
			byte[] b = Fixture.Mns();
			// Mesh 0's faces start at 300 + 72. Face 1 begins 12 bytes later, and +4 and +6 are
			// its third and fourth vertices.
			Fixture.H(b, 300 + 84 + 4, 1);	// mesh 0's triangle: 0, 1, 1, 2
			Fixture.H(b, 300 + 84 + 6, 0);	// 0, 1, 1, 0
			Assert.Throws<NotSupportedException>(() => Exporter.Py(Parse(b), "X", new string[0]));
		}

		[Fact]
		public void Uttex_collects_the_images_up_to_the_first_missing_one()
		{
			string dir = Fixture.Folder();
			// Image 2 is missing, so image 3 is skipped even though it exists.
			string[] alfp = Uttex.Collect(Fixture.Textures(dir, "X", 0, 1, 3), dir, "X");
			Assert.Equal(new[] { Path.Combine(dir, "X_0.png"), Path.Combine(dir, "X_1.png") }, alfp);
			using (Image img = Image.FromFile(alfp[1]))
			{
				Assert.Equal(ImageFormat.Png, img.RawFormat);
			}
		}
	}
}
