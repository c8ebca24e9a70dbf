/*
 * Component on a body part that stores its part type, skin material slot and the bone paths of its
 * skinned mesh. UpdateBoneNames fills these paths from a SkinnedMeshRenderer.
 */
using System.Text;
using UnityEngine;

public class BodyPart : MonoBehaviour
{
    [SerializeField]
    private BodyPartType bodyPartType;
    [SerializeField]
    private string rootBoneName;
    [SerializeField]
    private string[] boneNames;
    [SerializeField]
    private int skinMaterialIndex = -1;

    public BodyPartType BodyPartType { get => bodyPartType; }
    public int SkinMaterialIndex => skinMaterialIndex;

    public string RootBoneName => rootBoneName;

    public string[] BoneNames { get => boneNames; }

    /// <summary>
    /// Rebuilds boneNames in the same order as the renderer's bones, each as a path generated
    /// relative to the renderer's root bone, then records the root bone's own path.
    /// </summary>
    public void UpdateBoneNames(SkinnedMeshRenderer skinnedMeshRenderer)
    {
        Transform[] bones = skinnedMeshRenderer.bones;
        boneNames = new string[bones.Length];

        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < bones.Length; i++)
        {
            AnimUtil.GenerateNamePath(stringBuilder, bones[i], skinnedMeshRenderer.rootBone, false);
            boneNames[i] = stringBuilder.ToString();
            // Empties the shared builder so each bone's path starts fresh.
            stringBuilder.Length = 0;
        }

        rootBoneName = AnimUtil.GetRootPath(skinnedMeshRenderer.rootBone);
    }
}
