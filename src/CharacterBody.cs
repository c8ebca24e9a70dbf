/*
 * Builds a character's visible body from a Body description. Each CreateBody overload asks the
 * BodyPartLibrary singleton for a Body, and the Body overload does the real work. It instantiates
 * copies of the head, top, bottom and hair parts under their parents and swaps in the body's skin
 * material where a part marks a skin slot. Skinned parts are rebound by bone name onto the
 * skeleton found under boneRoot's parent. The animator then takes the body's avatar and
 * controller, and a sibling Character component, if present, is told about the new body.
 */
using UnityEngine;
using ObleDor.Data;

public class CharacterBody : MonoBehaviour
{
    [SerializeField]
    private Transform rendererParent;
    [SerializeField]
    private Transform hairParent;
    [SerializeField]
    private Transform boneRoot;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private bool randomOnStartup;
    [SerializeField]
    private BodyPart head;
    [SerializeField]
    private BodyPart top;
    [SerializeField]
    private BodyPart bottom;
    [SerializeField]
    private BodyPart hair;

    private Body body;

    public Body Body { get { return body; } }

    private void Start()
    {
        // A random body is built at startup only when randomOnStartup is set; otherwise a caller
        // must supply one through a CreateBody overload.
        if (randomOnStartup)
        {
            CreateBody();
        }
    }

    [ContextMenu("Recreate Body")]
    public void CreateBody()
    {
        // The parameterless overload does nothing outside play mode, so running the context menu
        // in the editor has no effect.
        if (Application.isPlaying)
        {
            CreateBody(Library<BodyPartLibrary>.Instance.GenerateBody());
        }
    }

    [ContextMenu("Output Body Data")]
    public void OutputBodyData()
    {
        Debug.Log(name + " - " + Body.GenerateBodyData(), this);
    }

    public void CreateBody(string[] options)
    {
        CreateBody(Library<BodyPartLibrary>.Instance.GenerateBody(options));
    }

    public void CreateBody(string[] options, int forceSkinIdx)
    {
        CreateBody(Library<BodyPartLibrary>.Instance.GenerateBody(options, forceSkinIdx));
    }

    public void CreateBody(BodyData bodyData)
    {
        CreateBody(Library<BodyPartLibrary>.Instance.GenerateBody(bodyData));
    }

    public void CreateBody(Body body)
    {
        // The body must be stored before the parts are generated, because GeneratePart reads
        // body.skinMaterial from this field.
        this.body = body;

        GeneratePart(body.head, ref head, false);
        GeneratePart(body.top, ref top, false);
        GeneratePart(body.bottom, ref bottom, false);
        GeneratePart(body.hair, ref hair, true);

        animator.avatar = body.avatar;
        animator.runtimeAnimatorController = body.animatorController;
        // Rebind makes the animator rebuild its bindings against the newly assigned avatar and
        // controller.
        animator.Rebind();

        Character character = GetComponent<Character>();
        if (null != character)
        {
            character.UpdateBody(body);
        }
    }

    private void GeneratePart(BodyPart bodyPart, ref BodyPart slot, bool hair)
    {
        // The old part is destroyed first. If the new part has no Renderer, the early return then
        // leaves the slot empty rather than keeping the old part.
        if (null != slot)
        {
            Destroy(slot.gameObject);
            slot = null;
        }

        Renderer originalRenderer = bodyPart.GetComponent<Renderer>();
        if (null == originalRenderer)
        {
            return;
        }

        BodyPart newBodyPart = Instantiate<BodyPart>(bodyPart);
        Renderer newRenderer = newBodyPart.GetComponent<Renderer>();

        Transform rendererParent = hair ? this.hairParent : this.rendererParent;
        newRenderer.transform.SetParent(rendererParent, false);

        Material[] materials = newRenderer.materials;
        // A SkinMaterialIndex of -1 means the part has no skin slot. Otherwise a copy of the
        // material array gets the body's skin material at that index. For example, index 1 of
        // [cloth, skin] becomes [cloth, body.skinMaterial].
        if (bodyPart.SkinMaterialIndex != -1)
        {
            int numMaterials = materials.Length;
            Material[] copyMaterials = new Material[numMaterials];
            for (int i = 0; i < numMaterials; ++i)
            {
                copyMaterials[i] = materials[i];
            }
            copyMaterials[bodyPart.SkinMaterialIndex] = body.skinMaterial;
            materials = copyMaterials;
        }

        newRenderer.sharedMaterials = materials;
        slot = newBodyPart;

        if (newRenderer is SkinnedMeshRenderer)
        {
            SkinnedMeshRenderer smr = newRenderer as SkinnedMeshRenderer;

            string[] boneNames = bodyPart.BoneNames;
            Transform[] boneTransforms = new Transform[boneNames.Length];

            // Bones are resolved under the parent of boneRoot, starting from the child named by
            // RootBoneName. This is what lets the new part deform with the character's existing
            // skeleton.
            Transform root = boneRoot.parent;
            
            root = root.Find(bodyPart.RootBoneName);

            for (int boneIdx = 0; boneIdx < boneNames.Length; ++boneIdx)
            {
                string boneName = boneNames[boneIdx];
                // An empty bone name maps to the root itself. For example, bone names ["",
                // "Spine"] give [root, root.Find("Spine")].
                if (string.IsNullOrEmpty(boneName))
                {
                    boneTransforms[boneIdx] = root;
                    continue;
                }

                Transform boneTransform = root.Find(boneNames[boneIdx]);
                boneTransforms[boneIdx] = boneTransform;
            }

            smr.rootBone = root;
            smr.bones = boneTransforms;
        }
    }
}
