/*
 * Builds randomized character bodies from groups of assets and resolves saved bodies by asset
 * name. Each BodyOptions entry groups the parts, rig, animator, skins and audio that one body
 * style may use. GenerateBody picks an option, then CreateBody draws one part per slot until no
 * pair of parts matches a listed issue. Editor validation copies every referenced asset into
 * hidden lists, and the name lookups search only those lists, so saved data resolves only against
 * assets that some option references. Init turns the issue pairs into name keys before the first
 * generation.
 */
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;

[CreateAssetMenu(menuName = "Libary/BodyPartLibary", fileName = "BodyPartLibary")]
public class BodyPartLibrary : Library<BodyPartLibrary>
{
    /// <summary>
    /// A pair of parts that must not be drawn together; Init skips entries with either side unset.
    /// </summary>
    [System.Serializable]
    public class BodyPartIssue {
        public BodyPart a;
        public BodyPart b;
    }

    [System.Serializable]
    public class BodyOptions
    {
        public string name;

        public BodyPart[] heads;
        public BodyPart[] tops;
        public BodyPart[] bottoms;
        public BodyPart[] hairs;
        public Avatar avatar;
        public RuntimeAnimatorController animatorController;
        public Body defaultBody;
        public Material[] skinMaterials;
        public CharacterAudio characterAudio;

        /// <summary>
        /// When false, the parameterless and BodyData overloads never pick this option, but the
        /// name-filtered overloads ignore the flag.
        /// </summary>
        public bool allowRandom = true;
    }
    [SerializeField] private BodyPartLibrary.BodyOptions[] bodyOptions;
    [SerializeField] private BodyPartLibrary.BodyPartIssue[] issues;
    /// <summary>
    /// Hidden registries that OnValidate fills. GetItem searches them by asset name, and each
    /// list's first entry is the fallback when a name is not found.
    /// </summary>
    [SerializeField, HideInInspector] private List<BodyPart> bodyParts;
    [SerializeField, HideInInspector] private List<Avatar> avatars;
    [SerializeField, HideInInspector] private List<RuntimeAnimatorController> runtimeAnimatorControllers;
    [SerializeField, HideInInspector] private List<Material> materials;
    [SerializeField, HideInInspector] private List<CharacterAudio> characterAudios;

    /// <summary>
    /// Runs on inspector edits and from the context menu. It adds missing assets and strips nulls
    /// but never removes an asset that no option references any more.
    /// </summary>
    [ContextMenu("Re-Validate")]
    private void OnValidate() {
        foreach (BodyOptions option in bodyOptions)
        {
            ValidateItems(option.heads, bodyParts);
            ValidateItems(option.tops, bodyParts);
            ValidateItems(option.bottoms, bodyParts);
            ValidateItems(option.hairs, bodyParts);
            ValidateItems(option.heads, bodyParts);

            ValidateItems(option.avatar, avatars);
            ValidateItems(option.animatorController, runtimeAnimatorControllers);
            ValidateItems(option.skinMaterials, materials);
            ValidateItems(option.characterAudio, characterAudios);

        }
    }

    private void ValidateItems<T>(T[] items, List<T> container) where T : Object {
        foreach (T item in items)
        {
            ValidateItems(item, container);
        }
    }

    /// <summary>
    /// Adds the item at most once. A null item is added and then stripped by the loop below, which
    /// also clears older nulls, because Remove drops one match per call and the loop repeats until
    /// none is left.
    /// </summary>
    private void ValidateItems<T>(T item, List<T> container) where T : Object
    {
        if (!container.Contains(item))
        {
            container.Add(item);
        }

        while (container.Remove(null)){

        }
    }

    private HashSet<string> issueHashes = new HashSet<string>();

    private bool initted = false;
    /// <summary>
    /// Builds issueHashes once per instance; once initted is set, later calls return at once.
    /// </summary>
    private void Init() {
        if (initted) {
            return;
        }

        foreach (var issue in issues) {
            if (null == issue.a || null == issue.b) {
                continue;
            }

            issueHashes.Add(HashBodyParts(issue.a, issue.b));
        }

        initted = true;
    }

    /// <summary>
    /// Retry bound shared by CreateBody's part draws and the BodyData overload's option pick.
    /// </summary>
    private const int MaxIterations = 100;

    public Body GenerateBody() {
        Init();
        
        BodyOptions option = null;
        // Rerolls until it lands on a non-null entry that has allowRandom set.
        do {
            option = bodyOptions[Random.Range(0, bodyOptions.Length)];
        } while (option == null || !option.allowRandom);

        return CreateBody(option);
    }

    public Body GenerateBody(string[] options)
    {
        Init();
        
        BodyOptions option = null;
        do
        {
            // Rerolls until it lands on an entry whose name appears in options.
            option = bodyOptions[Random.Range(0, bodyOptions.Length)];
        } while (option == null || !Contains(option, options));

        return CreateBody(option);
    }
    
    public Body GenerateBody(string[] options, int forceSkinIdx)
    {
        Init();
        
        BodyOptions option = null;
        do
        {
            option = bodyOptions[Random.Range(0, bodyOptions.Length)];
        } while (option == null || !Contains(option, options));
        
        Body generatedBody = CreateBody(option);
        // forceSkinIdx must be a valid index into this option's skinMaterials; it replaces the
        // skin that CreateBody picked.
        generatedBody.skinMaterial = option.skinMaterials[forceSkinIdx];
        return generatedBody;
    }

    private bool Contains(BodyOptions bodyOption, string[] options)
    {
        foreach (var name in options)
        {
            if (bodyOption.name == name)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Draws a full set of parts and retries while any pair clashes. The counter starts at 0 and is
    /// pre-incremented after each failure, so up to 101 draws run before the option's defaultBody
    /// is returned instead.
    /// </summary>
    private Body CreateBody(BodyOptions bodyOption) {
        BodyPart head; BodyPart top; BodyPart bottom; BodyPart hair; 

        bool success = false;
        int iterations = 0;
        do
        {
            head = GetRandom(ref bodyOption.heads);
            top = GetRandom(ref bodyOption.tops);
            bottom = GetRandom(ref bodyOption.bottoms);
            hair = GetRandom(ref bodyOption.hairs);

            success = ValidateParts(head, top, bottom, hair);
            if (success) {
                break;
            }
        } while (++iterations <= MaxIterations) ;

        // The skin is drawn uniformly from the option, but it is used only when the part draw
        // succeeded.
        Material skinMaterial = bodyOption.skinMaterials[Random.Range(0, bodyOption.skinMaterials.Length)];
        if (success) {
            return new Body(head, top, bottom, hair, bodyOption.avatar, bodyOption.animatorController, skinMaterial, bodyOption.characterAudio);
        } else {
            Debug.LogError("Unable to generate body, falling back to default.");
            return bodyOption.defaultBody;
        }
    }

    private BodyPart GetRandom(ref BodyPart[] parts) {
        return parts[Random.Range(0, parts.Length)];
    }

    public Body GenerateBody(BodyData bodyData)
    {
        Init();
        
        BodyOptions option = null;
        int iterations = 0;
        do
        {
            option = bodyOptions[Random.Range(0, bodyOptions.Length)];
        } while ((option == null || !option.allowRandom) && ++iterations <= MaxIterations);

        // Each lookup matches by asset name in the registries and falls back to the first
        // registered entry, so a stale name yields a valid but different asset.
        BodyPart head = GetBodyItem(bodyData.head);
        BodyPart top = GetBodyItem(bodyData.top);
        BodyPart bottom = GetBodyItem(bodyData.bottom);
        BodyPart hair = GetBodyItem(bodyData.hair);
        Avatar avatar = GetBodyAvatar(bodyData.avatar);
        RuntimeAnimatorController animatorController = GetAnimatorController(bodyData.animatorController);
        CharacterAudio characterAudio = GetCharacterAudio(bodyData.characterAudio);
        Material skinMaterial = GetMaterial(bodyData.skinMaterial);

        return new Body(head, top, bottom, hair, avatar, animatorController, skinMaterial, characterAudio);
    }

    /// <summary>
    /// Checks each unordered pair once with i &lt; j. Four parts give six checks (head-top,
    /// head-bottom, head-hair, top-bottom, top-hair, bottom-hair), and the first clash fails the
    /// whole set.
    /// </summary>
    private bool ValidateParts(params BodyPart[] list) {
        for (int i = 0, l = list.Length; i < l; ++i) {
            for (int j = i + 1; j < l; ++j) {
                if (!ValidateParts(list[i], list[j])) {
                    return false;
                }
            }
        }

        return true;
    }

    private bool ValidateParts(BodyPart a, BodyPart b) {
        return !issueHashes.Contains(HashBodyParts(a, b));
    }

    /// <summary>
    /// The key is the two names joined in argument order, so an issue (a, b) matches only when a
    /// comes earlier than b in the head, top, bottom, hair order.
    /// </summary>
    private string HashBodyParts(BodyPart a, BodyPart b) {
        return a.name + b.name;
    }

    public BodyPart GetBodyItem(string name) {
        return GetItem(name, bodyParts);
    }

    public Avatar GetBodyAvatar(string name)
    {
        return GetItem(name, avatars);

    }

    public RuntimeAnimatorController GetAnimatorController(string name)
    {
        return GetItem(name, runtimeAnimatorControllers);

    }

    public Material GetMaterial(string name)
    {
        return GetItem(name, materials);

    }
    
    public CharacterAudio GetCharacterAudio(string name)
    {
        return GetItem(name, characterAudios);

    }
    
    /// <summary>
    /// Linear search by Object.name that returns the first match; when nothing matches, it returns
    /// items[0].
    /// </summary>
    private T GetItem<T>(string name, List<T> items) where T : Object
    {
        foreach (T t in items)
        {
            if (name == t.name)
            {
                return t;
            }
        }

        return items[0];
    }

    public BodyOptions GetBodyOptions(string name)
    {
        foreach (BodyOptions body in bodyOptions) {
            if (body.name == name) {
                return body;
            }
        }

        return null;
    }

    /// <summary>
    /// Scans the options in array order and returns the position within the first option whose skin
    /// list holds a material with that name. It returns -1 when no option has one.
    /// </summary>
    public int GetSkinIndex(BodyData bodyData)
    {
        foreach (var bodyOption in bodyOptions)
        {
            for (var index = 0; index < bodyOption.skinMaterials.Length; index++)
            {
                var mat = bodyOption.skinMaterials[index];
                if (mat.name == bodyData.skinMaterial)
                {
                    return index;
                }
            }
        }

        return -1;
    }
}
