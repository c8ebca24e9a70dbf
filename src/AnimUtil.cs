using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class AnimUtil {

	/// <summary>
	/// Bone name that marks the root of a rig.
	/// </summary>
	public const string RootBoneName = "TSMGWorldJoint";

	public static readonly int TurnOffHash = Animator.StringToHash("TurnOff");
	public static readonly int HighlightedHash = Animator.StringToHash("Highlighted");
	public static readonly int ActiveStateHash = Animator.StringToHash("ActiveState");
	public static readonly int SuccessHash = Animator.StringToHash("Success");
	public static readonly int FailHash = Animator.StringToHash("Fail");

	/// <summary>
	/// Extract an array of bones for creating a SkinnedMeshRenderer.
	/// </summary>
	public static Transform[] GetBoneArray(Transform rootBone) {
		List<Transform> bones = new List<Transform>();
		// Depth-first and parent before children, so the root bone is always first.
		ExtractBones(rootBone, ref bones);
		return bones.ToArray();
	}

	private static void ExtractBones(Transform bone, ref List<Transform> bones) {
		bones.Add(bone);
		for(int i = 0; i < bone.childCount; ++i) {
			ExtractBones(bone.GetChild(i), ref bones);
		}
	}

	/// <summary>
	/// Generate a name path for a child relative to a root Transform.
	/// </summary>
	public static string GenerateNamePath(Transform t, Transform root, bool includeRoot) {
		if(null == t) return string.Empty;
		StringBuilder str = new StringBuilder();
		GenerateNamePath(str, t, root, includeRoot);
		return str.ToString();
	}

	/// <summary>
	/// Recurses up to root first, so names append root to leaf, e.g. "Root/Spine/Arm".
	/// </summary>
	public static void GenerateNamePath(StringBuilder str, Transform t, Transform root, bool includeRoot) {
		if(null == t) return;
		// Excluding the root stops the walk without writing its name.
		if((includeRoot == false) && t == root) return;
		if(t != root) {
			// With a null root this climbs to the scene top level.
			GenerateNamePath(str, t.parent, root, includeRoot);
		}
		if(str.Length > 0) {
			str.Append("/");
		}
		str.Append(t.name);
	}

	/// <summary>
	/// Generate a name path for a Transform relative to the nearest root bone above it.
	/// </summary>
	public static string GetRootPath(Transform t) {
		Transform tRootSearch = t.parent;
		Transform tRoot = null;
		// The root bone itself returns its own name.
		if(t.name == RootBoneName) return RootBoneName;
		while(tRootSearch != null && null == tRoot) {
			if(tRootSearch.name == RootBoneName) {
				tRoot = tRootSearch;
			} else {
				tRootSearch = tRootSearch.parent;
			}
		}
		if(null != tRoot && tRoot != t) {
			return GenerateNamePath(t, tRoot, true);
		}
		// With no root bone above, the path runs from the scene top level.
		return GenerateNamePath(t, null, true);
	}
}
