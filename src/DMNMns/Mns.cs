/*
 * Reads a binary model file into a joint tree, one mesh per joint, and per-motion frame tables.
 * The Mns constructor takes two header offsets: the one at 28 points to the root node of the mesh
 * tree and the one at 32 to the motion block. Walk visits each node recursively and appends a
 * MeshJnt and an MnsMesh in step, so the two lists share indices. MeshMotn then reads, for each
 * motion, a list of MotnEnt frames that each hold one MotnJnt rotation per mesh. MeshFace decodes
 * quad corner indices and texture bits into deduplicated vertices with flipped texture
 * coordinates.
 */
using System;
using System.Collections.Generic;
using System.IO;

using SlimDX;

namespace DMNMns {
    /// <summary>
    /// Mesh representation of mns file
    /// </summary>
    public class Mns {

        public MeshMotn motn;

        public List<MnsMesh> alMesh = new List<MnsMesh>();
        public List<MeshJnt> alJnt = new List<MeshJnt>();

        /// <summary>
        /// Holds the node offsets Walk has already read, so a sibling or child link that loops back
        /// throws instead of recursing without end.
        /// </summary>
        HashSet<int> walkedOffsets = new HashSet<int>();

        //---< ctor >------------------

        public Mns(Stream si) {
            BER br = new BER(si);
            // The value at 42 is read and discarded; every header field below is read after an
            // explicit seek, so this read does not shift them.
            si.Position = 42;
            br.ReadUInt16(); // totJntUpper
            si.Position = 28;
            int offMesh = br.ReadInt32();
            // The root node starts from a zero origin and has no parent joint.
            Walk(si, br, offMesh, Vector3.Zero, null);
            si.Position = 32;
            int offMotn = br.ReadInt32();
            // MeshMotn makes its own reader over the same stream and seeks absolutely, so the
            // position Walk leaves behind does not matter.
            motn = new MeshMotn(si, offMotn);
        }

        //--<internal methods >----------

        /// <summary>
        /// Recursive walk the mesh tree structure
        /// </summary>
        void Walk(Stream si, BER br, int off, Vector3 absOrg, MeshJnt joint) {
            // HashSet.Add returns false for an offset already present, which is how a repeated
            // node is detected.
            if (!walkedOffsets.Add(off))
                throw new InvalidDataException("Mesh tree refers back to an already read node at offset " + off);
            si.Position = off;
            int jref = br.ReadUInt16(); // joint ref (- 8)

            UInt16 sum=br.ReadUInt16();
            UInt16 unk0e=br.ReadUInt16();
            UInt16 unk10=br.ReadUInt16();
            UInt16 unk12=br.ReadUInt16();
            UInt16 unk14=br.ReadUInt16();
            int orgX = br.ReadInt32();   // org x
            int orgY = br.ReadInt32();   // org y
            int orgZ = br.ReadInt32();   // org z
            // These three are absolute stream positions, and a zero sibling or child offset means
            // there is no such link.
            int offM = br.ReadInt32();   // offset of mesh
            int offS = br.ReadInt32();   // offset of sibling
            int offC = br.ReadInt32();   // offset of child

            // The mesh header is read from its own offset, so the node's fields have to be taken
            // before this seek.
            si.Position = offM;
            int unkA0=br.ReadInt32();
            ushort cnt3DCoord = br.ReadUInt16();
            ushort cntFace = br.ReadUInt16();
            int off3DCoord = br.ReadInt32();
            int unk3C=br.ReadInt32();
            int offFace = br.ReadInt32();
            int unk44=br.ReadInt32();

            // The file stores each node's origin relative to its parent. For example, a parent at
            // (10,0,0) with a stored origin of (0,5,0) gives an absolute origin of (10,5,0).
            Vector3 relOrg = new Vector3(orgX, orgY, orgZ);
            // The joint index is the count before adding, so alJnt[i] and alMesh[i] always
            // describe the same node.
            MeshJnt jnt = new MeshJnt(alJnt.Count, joint, absOrg + relOrg, jref);
            alJnt.Add(jnt);
            alMesh.Add(new MnsMesh(br, cnt3DCoord, cntFace, off3DCoord, offFace, jnt, absOrg + relOrg));

            // A sibling shares this node's parent, so it gets the incoming origin and joint rather
            // than this node's.
            if (offS != 0)
                Walk(si, br, offS, absOrg, joint);
            
            // A child inherits this node's accumulated origin and uses this node's joint as its
            // parent.
            if (offC != 0)
                Walk(si, br, offC, absOrg + relOrg, jnt);

        }

    }

    /// <summary>
    /// Motion definitions from bin files being monsters, chr files being characters
    /// </summary>
    public class MotnJnt {

        public int v0, v2, v4, v6;

        /// <summary>
        /// Dividing the raw value by 150 gives degrees, because Quat converts these values with
        /// /180*π. For example, a raw value of 13500 gives 90, which becomes about π/2 radians.
        /// </summary>
        public float Rotx { get { return ((float)v0 / 150) * 1; } }
        public float Roty { get { return ((float)v2 / 150) * 1; } }
        public float Rotz { get { return ((float)v4 / 150) * 1; } }

        public Quaternion Quat {
            get {
                // The three axis rotations are multiplied in X, Y, Z order, and the result is
                // normalized to remove drift from the approximate π.
                Quaternion q =
                      Quaternion.Identity
                    * Quaternion.RotationAxis(Vector3.UnitX, Rotx / 180 * 3.14159f)
                    * Quaternion.RotationAxis(Vector3.UnitY, Roty / 180 * 3.14159f)
                    * Quaternion.RotationAxis(Vector3.UnitZ, Rotz / 180 * 3.14159f)
                    ;
                return Quaternion.Normalize(q);
            }
        }

        /// <summary>
        /// Each joint record is four signed 16-bit values, 8 bytes in total.
        /// </summary>
        public MotnJnt(BER br) {
            v0 = br.ReadInt16();
            v2 = br.ReadInt16();
            v4 = br.ReadInt16();
            v6 = br.ReadInt16();
        }

        public override string ToString() {
            return string.Format("{0,6}, {1,6}, {2,6}, {3,6}", v0, v2, v4, v6);
        }

    }

    public class MotnEnt {

        public int v00, v02;
        public int v04, v06, v08, v0a, v0c, v0e;
        public int v10, v12;

        public int Duration { get { return v00; } }

        public List<MotnJnt> alJnt = new List<MotnJnt>();

        /// <summary>
        /// A frame is a 20-byte header of ten unsigned 16-bit values, followed by cntMesh joint
        /// records and a tail whose size depends on v02.
        /// </summary>
        public MotnEnt(BER br, int cntMesh) {
            v00 = br.ReadUInt16();

            v02 = br.ReadUInt16();

            v04 = br.ReadUInt16();
            v06 = br.ReadUInt16();
            v08 = br.ReadUInt16();
            v0a = br.ReadUInt16();
            v0c = br.ReadUInt16();
            v0e = br.ReadUInt16();

            v10 = br.ReadUInt16();
            v12 = br.ReadUInt16();

            // read bones
            for (int i = 0; i < cntMesh; i++) {
                alJnt.Add(new MotnJnt(br));
            }
            // cnt counts tail bytes: 4 for v02 = 2, 8 for 3 and 12 for 4 or 5. Any other value has
            // no tail.
            int cnt = 0;
            if (v02 == 2)
                cnt += 2 * 2;
            if (v02 == 3)
                cnt += 4 * 2;
            if (v02 == 4)
                cnt += 6 * 2;
            if (v02 == 5)
                cnt += 6 * 2;
            // Bytes are halved into 16-bit reads. For example, v02 = 3 gives 8 bytes, which is
            // four reads that advance past the tail.
            for (int i = 0; i < cnt / 2; i++) {
                br.ReadUInt16();
            }
        }

        public override string ToString() {
            return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}", v00, v02, v04, v06, v08, v0a, v0c, v0e, v10, v12);
        }
    }

    public class MeshMotn {

        public int cntMotn;
        public int cntMesh;

        public List<MotnEnt[]> alalEnt = new List<MotnEnt[]>();

        /// <summary>
        /// The block starts with two ignored ints, the motion count and the mesh count, followed at
        /// +16 by one int offset per motion.
        /// </summary>
        public MeshMotn(Stream si, int offMotn) {
            BER br = new BER(si);
            si.Position = offMotn + 0; // 0
            br.ReadInt32();
            br.ReadInt32();
            cntMotn = br.ReadInt32(); // number of motions
            cntMesh = br.ReadInt32(); // number of meshs

            for (int i = 0; i < cntMotn; i++) {
                // jump to motion start address
                si.Position = offMotn + 16 + (4 * i);
                // offFrame is relative to offMotn and points at a list of frame offsets that are
                // also relative to offMotn.
                int offFrame = br.ReadInt32();
                List<MotnEnt> alMotnEnt = new List<MotnEnt>();
                int j = 0;
                while(true) {
                    si.Position = offMotn + offFrame + (j * 4);
                    int offMe = br.ReadInt32();
                    si.Position = offMotn + offMe;
                    // A frame offset of 0 or -1 ends the list, and nothing is read for it. A
                    // motion whose first entry is a terminator gets an empty array.
                    if (offMe == 0 || offMe == -1) break;
                    alMotnEnt.Add(new MotnEnt(br, cntMesh));
                    j++;
                };
                // alalEnt[i] holds the frames of motion i, in file order.
                alalEnt.Add(alMotnEnt.ToArray());
            }


        }
    }

    /// <summary>
    /// parent is null for the root and for the root's siblings. absOrg is already summed along the
    /// chain of parents.
    /// </summary>
    public class MeshJnt {
        public int index;
        public MeshJnt parent;
        public int jref;
        public Vector3 absOrg = Vector3.Zero;

        public MeshJnt(int index, MeshJnt parent, Vector3 absOrg, int jref) {
            this.index = index;
            this.parent = parent;
            this.absOrg = absOrg;
            this.jref = jref;
        }
    }

    public class MnsMesh {

        public MeshJnt parentJnt;
        public List<Vector3> al3d = new List<Vector3>();
        /// <summary>
        /// Faces indexing relationships of verts in al3d
        /// </summary>
        public List<MeshFace> alface = new List<MeshFace>();
        public Vector3 absOrg = Vector3.Zero;

        /// <summary>
        /// Each vertex is three 32-bit ints and each face is 12 bytes. Seeking BaseStream moves the
        /// shared stream position.
        /// </summary>
        public MnsMesh(BER br, int cnt3DCoord, int cntFace, int off3DCoord, int offFace, MeshJnt parentJnt, Vector3 absOrg) {
            br.BaseStream.Position = off3DCoord;
            for (int i = 0; i < cnt3DCoord; i++) {
                al3d.Add(Ut.Read(br));
            }
            br.BaseStream.Position = offFace;
            for (int i = 0; i < cntFace; i++) {
                alface.Add(new MeshFace(br));
            }
            this.parentJnt = parentJnt;
            this.absOrg = absOrg;
        }

        //--- private statics ----
        class Ut {
            public static Vector3 Read(BER br) {
                int x=br.ReadInt32();
                int y=br.ReadInt32();
                int z=br.ReadInt32();
                return new Vector3(x,y,z);
            }
        }
    }

    public class MeshVert {
        public int vi;
        public Vector2 tex;
        public MeshVert(int vi, Vector2 tex) {
            this.vi = vi;
            this.tex = tex;
        }
    }
    public class MeshFace {

        //-----
        public int v0, v1, v2, v3;
        public int f0;
        public int f1;

        //--- props -----------

        public int Vert0 {
            get { return v0; }
        }
        public int Vert1 {
            get { return v1; }
        }
        public int Vert2 {
            get { return v2; }
        }
        public int Vert3 {
            get { return v3; }
        }
        public int TextureIndex {
            get {
                // Only the low 8 bits of f1 select the texture. For example, f1 = 0xC005 gives
                // index 5.
                return f1 & 0x00FF;
            }
        }
        public int TextureFlip {
            get {
                // Bits 14 and 15 of f1 hold the flip, so 0xC005 gives 3, which mirrors both axes.
                return (f1 >> 14) & 0x0003;
            }
        }
        /// <summary>
        /// Repeated corners are dropped and the first occurrence is kept, so a quad with v3 equal
        /// to v2 yields three indices.
        /// </summary>
        public int[] Verts {
            get {
                List<int> alv = new List<int>();
                alv.Add(Vert0);
                if (alv.IndexOf(Vert1) < 0) alv.Add(Vert1);
                if (alv.IndexOf(Vert2) < 0) alv.Add(Vert2);
                if (alv.IndexOf(Vert3) < 0) alv.Add(Vert3);
                return alv.ToArray();
            }
        }
        public MeshVert[] MeshVerts {
            get {
                List<int> alv = new List<int>();
                List<MeshVert> alMeshVert = new List<MeshVert>();
                alv.Add(Vert0);
                // The texture coordinate comes from the corner's position (0 to 3), not from its
                // vertex index, so a dropped duplicate also drops that corner's coordinate.
                alMeshVert.Add(new MeshVert(Vert0, Ut.GetTexCoord(0, TextureFlip)));
                if (alv.IndexOf(Vert1) < 0) {
                    alv.Add(Vert1);
                    alMeshVert.Add(new MeshVert(Vert1, Ut.GetTexCoord(1, TextureFlip)));
                }
                if (alv.IndexOf(Vert2) < 0) {
                    alv.Add(Vert2);
                    alMeshVert.Add(new MeshVert(Vert2, Ut.GetTexCoord(2, TextureFlip)));
                }
                if (alv.IndexOf(Vert3) < 0) {
                    alv.Add(Vert3);
                    alMeshVert.Add(new MeshVert(Vert3, Ut.GetTexCoord(3, TextureFlip)));
                }
                return alMeshVert.ToArray();
            }
        }

        //-----------

        public MeshFace(BER br) {
            // A face record is six unsigned 16-bit values: four corner indices and then two flag
            // words.
            v0 = br.ReadUInt16();
            v1 = br.ReadUInt16();
            v2 = br.ReadUInt16();
            v3 = br.ReadUInt16();
            f0 = br.ReadUInt16();
            f1 = br.ReadUInt16();
        }

        //--- private statics ----
        class Ut {

            /// <summary>
            /// Default corner UVs: corner 0 is (0,1), 1 is (1,1), 2 is (1,0) and 3 is (0,0).
            /// </summary>
            static int[,] alTexCoords = new int[,] {
                { 0, 1},
                { 1, 1},
                { 1, 0},
                { 0, 0}
            };

            public static Vector2 GetTexCoord(int i, int flip) {
                int a = alTexCoords[i, 0];
                // Flip bit 0 mirrors x and bit 1 mirrors y. For example, flip 1 turns corner 0
                // from (0,1) into (1,1).
                int x = a ^ (((flip & 1) == 0) ? 0 : 1);
                int b = alTexCoords[i, 1];
                int y = b ^ (((flip & 2) == 0) ? 0 : 1);
                return new Vector2(x, y);
            }

        }

    }

}
