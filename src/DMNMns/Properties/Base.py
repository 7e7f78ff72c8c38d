import bpy
from struct import *
from collections import Counter
from math import radians, exp, sin, cos, sqrt
from mathutils import Vector, Matrix, Quaternion
