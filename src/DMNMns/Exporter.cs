/*
 * Builds a Python script as text from a parsed model. It writes a shared script prefix from
 * resources, registers each texture image as a material and creates one bone per joint. For each
 * mesh it then writes the coordinates, faces, colours, UVs and material slots, and binds the mesh
 * to its parent joint's bone. Finally it writes one pose-rotation list per motion. Positions are
 * scaled by F, and the main writer uses the invariant culture, so decimals are written with a dot.
 */
using DMNMns.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SlimDX;

namespace DMNMns
{
	class Exporter
	{
		/// <summary>
		/// Scale applied to every exported position: a source coordinate of 12000 becomes 1.2 in
		/// the script.
		/// </summary>
		const float F = 0.0001f;

		public static string Py(Mns mns, string prefix, string[] alfppic)
		{
			StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
			sw.WriteLine(Resources.Base);

			sw.WriteLine("mat = MyMats()");
			for (int a = 0 ; a < alfppic.Length ; a ++)
			{
				// Backslashes are doubled so that Windows paths stay intact inside the Python
				// string literal.
				sw.WriteLine("mat.AddImage('tex{0}', 'mat{0}', '{1}', True)", a, alfppic[a].Replace(@"\", @"\\"));
			}

			sw.WriteLine("bone = MyBone()");
			sw.WriteLine("bone.Prepare(scene)");
			foreach (MeshJnt mj in mns.alJnt)
			{
				Vector3 loc = mj.absOrg*F;
				// Each bone gets a fixed length of 0.5 along Z from its scaled origin.
				Vector3 tip = loc + Vector3.UnitZ*0.5f;
				// The parent is written as its bone name, or as Python None for a root joint;
				// names are zero-padded to three digits, so jref 7 gives 'B007'.
				sw.WriteLine("bone.AddBone('B{0:000}', {1}, {2}, {3}, {4}, {5}, {6}, {7})",
					mj.jref, mj.parent!=null?string.Format("'B{0:000}'", mj.parent.jref):("None"),
					loc.X, loc.Y, loc.Z, tip.X, tip.Y, tip.Z);
			}
			sw.WriteLine("bone.PrepareEnd()");

			sw.WriteLine("alMyMesh = []");
			{int mnsi = 0;
			foreach (MnsMesh ms in mns.alMesh)
			{
				// Distinct texture indices in first-seen order, each becoming one material slot: a
				// mesh using textures 5, 2, 5 gets slots 0 and 1.
				List<int> altexi = new List<int>();
				foreach (MeshFace mf in ms.alface)
				{
					int texi = mf.TextureIndex;
					if (altexi.IndexOf(texi) < 0)
					{
						altexi.Add(texi);
					}
				}

				sw.WriteLine("ya = MyMesh()");
				sw.WriteLine("ya.PrepareMesh('{1}-{0}')", mnsi, prefix);
				sw.WriteLine("ya.AddCoords([");
				foreach (Vector3 vt in ms.al3d)
				{
					sw.WriteLine(" [{0}, {1}, {2}],", vt.X*F, vt.Y*F, vt.Z*F);
				}
				sw.WriteLine(" ])");

				// The four per-face lists are gathered separately and written afterwards because
				// the script call takes them as four parallel lists in the same face order.
				StringWriter s1 = new StringWriter();
				StringWriter s2 = new StringWriter();
				StringWriter s3 = new StringWriter();
				StringWriter s4 = new StringWriter();

				int faceCnt = 0;
				for (int a = 0 ; a < altexi.Count ; a ++)
				{
					// Slot a maps to texture altexi[a], which matches the slot index written per
					// face into s4.
					sw.WriteLine("ya.AddMat(mat.GetMat({1}))", a, altexi[a]);
				}

				sw.WriteLine("ya.AddColorUvMatFaces(");

				foreach (MeshFace mf in ms.alface)
				{
					MeshVert[] alve = mf.MeshVerts;
					if (alve.Length == 4)
					{
						s1.WriteLine("  [{0}, {1}, {2}, {3}], #face{4} quad",
							alve[0].vi, alve[1].vi, alve[2].vi, alve[3].vi, faceCnt);
						s2.WriteLine("  [[255,255,255,255],[255,255,255,255],[255,255,255,255],[255,255,255,255]], #face{0} clr", faceCnt);
						s3.WriteLine("  [{1}], #face{0} uv", faceCnt, Ut.FormatTexCoords(alve));
					}
					else if (alve.Length == 3)
					{
						s1.WriteLine("  [{0}, {1}, {2}], #face{4} tri",
							alve[0].vi, alve[1].vi, alve[2].vi, 0, faceCnt);
						s2.WriteLine("  [[255,255,255,255],[255,255,255,255],[255,255,255,255]], #face{0} clr", faceCnt);
						s3.WriteLine("  [{1}], #face{0} uv", faceCnt, Ut.FormatTexCoords(alve));
					}
					else
					{
						// Only triangles and quads are exported; any other vertex count aborts the
						// whole export.
						throw new NotSupportedException("Verts count: " + alve.Length);
					}
					// The first value is the mesh-local material slot and the second is the global
					// texture index.
					s4.WriteLine("  [{1}, mat.GetImage({2})], #face{0} MatImg", faceCnt, altexi.IndexOf(mf.TextureIndex), mf.TextureIndex);

					faceCnt ++;
				}
				sw.WriteLine(" [");
				sw.Write(s1.ToString());
				sw.WriteLine(" ],[");
				sw.Write(s2.ToString());
				sw.WriteLine(" ],[");
				sw.Write(s3.ToString());
				sw.WriteLine(" ],[");
				sw.Write(s4.ToString());
				sw.WriteLine(" ]");
				sw.WriteLine(" )");

				sw.WriteLine("ya.MeshToOb('{1}_{0}')", mnsi, prefix);
				// Every vertex of the mesh goes into one vertex group for its parent joint, so
				// each mesh follows a single bone rigidly.
				sw.WriteLine("ya.SetVertGr('B{0:000}', [{1}])",
					ms.parentJnt.jref,
					Ut.FormatIndices(ms.al3d.Count)
					);
				sw.WriteLine("bone.AddChildWithArmature(ya.yaOb)");
				Vector3 pt = ms.absOrg;
				sw.WriteLine("ya.SetLocation({0}, {1}, {2})", pt.X*F, pt.Y*F, pt.Z*F);
				sw.WriteLine("alMyMesh.append(ya)");
				mnsi ++;
			}}

			{int motni = 0;
			foreach (MotnEnt[] alEnt in mns.motn.alalEnt)
			{
				// Incremented before use, so motion names start at Motn01.
				motni ++;
				sw.WriteLine("bone.setPoseRot('Motn{0:00}', [", motni);
				int frame = 0;
				foreach (MotnEnt me in alEnt)
				{
					sw.WriteLine(" {{'frame': {0},", frame);
					sw.WriteLine("  'joints': [");
					int jointi = 0;
					foreach (MotnJnt mj in me.alJnt)
					{
						Quaternion q4 = mj.Quat;
						// Bones are named by the joint's position in the entry rather than by
						// jref, so the i-th joint drives bone number i; W is written as qw and
						// each value is padded to 13 characters.
						sw.WriteLine("   {{'b':'B{0:000}', 'qw':{4,13}, 'qx':{1,13}, 'qy':{2,13}, 'qz':{3,13} }},",
							jointi, q4.X, q4.Y, q4.Z, q4.W);
						jointi ++;
					}
					sw.WriteLine("  ]");
					sw.WriteLine(" }},", "");
					// Frame numbers accumulate entry durations: durations 4 and 6 give frames 0, 4
					// and 10.
					frame += me.Duration;
				}
				sw.WriteLine(" ])");
			}}

			sw.WriteLine("for o in alMyMesh:");
			sw.WriteLine(" o.yaOb.select(False)");
			sw.WriteLine("bone.armObj.select(True)");
			sw.WriteLine("scene.update(1)");

			return sw.ToString();
		}

		class Ut
		{
			public static string FormatTexCoords(MeshVert[] alve)
			{
				string result = "";
				// Gives '[u,v]' pairs joined by commas: two vertices at (0,1) and (0.5,0) give
				// '[0,1],[0.5,0]'.
				for (int a = 0 ; a < alve.Length ; a ++)
				{
					Vector2 uv = alve[a].tex;
					if (a != 0)
					{
						result += ',';
					}
					result += string.Format(CultureInfo.InvariantCulture, "[{0},{1}]", uv.X, uv.Y);
				}
				return result;
			}

			public static string FormatIndices(int cnt)
			{
				string result = "";
				// Gives 0 to cnt-1 joined by commas: cnt 3 gives '0,1,2', and cnt 0 gives an empty
				// string.
				for (int a = 0 ; a < cnt ; a ++)
				{
					if (a != 0)
					{
						result += ',';
					}
					result += a.ToString();
				}
				return result;
			}
		}
	}
}
