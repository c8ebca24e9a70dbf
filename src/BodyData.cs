/*
 * Saved description of a character body as asset names. It can be built from a Body, copied from
 * another BodyData or created empty.
 */
using UnityEngine;

[System.Serializable]
public class BodyData
{
    public string head;
    public string top;
    public string bottom;
    public string hair;
    public string avatar;
    public string animatorController;
    public string skinMaterial;
    public string characterAudio;

    public BodyData() { }

    public BodyData(Body body)
    {
        // A missing part becomes an empty string rather than null.
        this.head = null != body.head ? body.head.name : string.Empty;
        this.top = null != body.top ? body.top.name : string.Empty;
        this.bottom = null != body.bottom ? body.bottom.name : string.Empty;
        this.hair = null != body.hair ? body.hair.name : string.Empty;
        this.avatar = null != body.avatar ? body.avatar.name : string.Empty;
        this.animatorController = null != body.animatorController ? body.animatorController.name : string.Empty;
        this.skinMaterial = null != body.skinMaterial ? body.skinMaterial.name : string.Empty;
        this.characterAudio = null != body.characterAudio ? body.characterAudio.name : string.Empty;
    }

    /// <summary>
    /// Field-by-field copy; since strings are immutable, changing one instance's fields does not
    /// affect the other.
    /// </summary>
    public BodyData(BodyData other)
    {
        this.head = other.head;
        this.top = other.top;
        this.bottom = other.bottom;
        this.hair = other.hair;
        this.avatar = other.avatar;
        this.animatorController = other.animatorController;
        this.skinMaterial = other.skinMaterial;
        this.characterAudio = other.characterAudio;
    }

    /// <summary>
    /// Valid only when all eight names are non-empty, so data built from a Body with any missing
    /// part is invalid.
    /// </summary>
    public bool Valid()
    {
        return !string.IsNullOrEmpty(head)
            && !string.IsNullOrEmpty(top)
            && !string.IsNullOrEmpty(bottom)
            && !string.IsNullOrEmpty(avatar)
            && !string.IsNullOrEmpty(animatorController)
            && !string.IsNullOrEmpty(skinMaterial)
            && !string.IsNullOrEmpty(characterAudio)
            && !string.IsNullOrEmpty(hair);
    }

    public override string ToString()
    {
        return $"[BodyData head: {this.head}, top: {this.top}, bottom: {this.bottom}, hair: {this.hair}, avatar: {this.avatar}, animatorController: {this.animatorController}, skinMaterial: {this.skinMaterial}, characterAudio: {this.characterAudio}]";
    }
}
