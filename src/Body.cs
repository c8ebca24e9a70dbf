/*
 * Serializable bundle of the assets that make up one character's look; GenerateBodyData turns it
 * into a BodyData of asset names for saving.
 */
using UnityEngine;

[System.Serializable]
public struct Body
{
    public BodyPart head;
    public BodyPart top;
    public BodyPart bottom;
    public BodyPart hair;
    public Avatar avatar;
    public RuntimeAnimatorController animatorController;
    public Material skinMaterial;
    public CharacterAudio characterAudio;

    public Body(BodyPart head, BodyPart top, BodyPart bottom, BodyPart hair, Avatar avatar, RuntimeAnimatorController animatorController, Material skinMaterial, CharacterAudio characterAudio)
    {
        this.head = head;
        this.top = top;
        this.bottom = bottom;
        this.hair = hair;
        this.avatar = avatar;
        this.animatorController = animatorController;
        this.skinMaterial = skinMaterial;
        this.characterAudio = characterAudio;
    }

    public BodyData GenerateBodyData()
    {
        return new BodyData(this);
    }
}
