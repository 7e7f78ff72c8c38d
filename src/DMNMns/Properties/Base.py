import bpy
from struct import *
from collections import Counter
from math import radians, exp, sin, cos, sqrt
from mathutils import Vector, Matrix, Quaternion

scene = bpy.context.scene

# the older calls that the exported lines make
bpy.types.Object.select = lambda self, state: self.select_set(state)
bpy.types.Scene.update = lambda self, *args: bpy.context.view_layer.update()

class MyMats:
	def __init__(self):
		self.alMat = []
		self.alImage = []

	def AddImage(self, texName, matName, path, useAlpha):
		img = bpy.data.images.load(path)
		img.name = texName
		mat = bpy.data.materials.new(matName)
		mat.use_nodes = True
		nodes = mat.node_tree.nodes
		tex = nodes.new('ShaderNodeTexImage')
		tex.image = img
		bsdf = nodes['Principled BSDF']
		mat.node_tree.links.new(tex.outputs['Color'], bsdf.inputs['Base Color'])
		if useAlpha:
			mat.node_tree.links.new(tex.outputs['Alpha'], bsdf.inputs['Alpha'])
			mat.blend_method = 'CLIP'
		self.alMat.append(mat)
		self.alImage.append(img)

	def GetMat(self, i):
		return self.alMat[i]

	def GetImage(self, i):
		return self.alImage[i]

class MyBone:
	def Prepare(self, scene):
		self.armObj = bpy.data.objects.new('Armature', bpy.data.armatures.new('Armature'))
		scene.collection.objects.link(self.armObj)
		bpy.context.view_layer.objects.active = self.armObj
		bpy.ops.object.mode_set(mode='EDIT')

	def AddBone(self, name, parentName, hx, hy, hz, tx, ty, tz):
		eb = self.armObj.data.edit_bones.new(name)
		eb.head = (hx, hy, hz)
		eb.tail = (tx, ty, tz)
		if parentName is not None:
			eb.parent = self.armObj.data.edit_bones[parentName]

	def PrepareEnd(self):
		bpy.ops.object.mode_set(mode='OBJECT')

	def AddChildWithArmature(self, ob):
		ob.parent = self.armObj
		ob.modifiers.new('Armature', 'ARMATURE').object = self.armObj

	def setPoseRot(self, actionName, frames):
		act = bpy.data.actions.new(actionName)
		act.use_fake_user = True
		self.armObj.animation_data_create().action = act
		for fr in frames:
			for jnt in fr['joints']:
				pb = self.armObj.pose.bones[jnt['b']]
				pb.rotation_quaternion = (jnt['qw'], jnt['qx'], jnt['qy'], jnt['qz'])
				pb.keyframe_insert('rotation_quaternion', frame=fr['frame'])

class MyMesh:
	def PrepareMesh(self, name):
		self.me = bpy.data.meshes.new(name)

	def AddCoords(self, coords):
		self.alCoord = coords

	def AddMat(self, mat):
		self.me.materials.append(mat)

	def AddFaces(self, faces):
		# a face that repeats a vertex keeps each vertex once (as MeshFace.Verts)
		self.me.from_pydata(self.alCoord, [], [[v for i, v in enumerate(f) if v not in f[:i]] for f in faces])

	# per face: vertex indices, RGBA 0-255 and [u, v] per corner, [material slot, image]; the material shows the image
	def AddColorUvMatFaces(self, faces, colors, uvs, matImgs):
		me = self.me
		me.from_pydata(self.alCoord, [], faces)
		clr = me.vertex_colors.new()
		uv = me.uv_layers.new()
		for poly in me.polygons:
			poly.material_index = matImgs[poly.index][0]
			for c, li in enumerate(poly.loop_indices):
				clr.data[li].color = [x / 255.0 for x in colors[poly.index][c]]
				uv.data[li].uv = uvs[poly.index][c]

	def MeshToOb(self, name):
		self.me.update()
		self.yaOb = bpy.data.objects.new(name, self.me)
		scene.collection.objects.link(self.yaOb)

	def SetVertGr(self, boneName, indices):
		self.yaOb.vertex_groups.new(name=boneName).add(indices, 1.0, 'REPLACE')

	def SetLocation(self, x, y, z):
		self.yaOb.location = (x, y, z)
