/*
 * Asset pairing a sprite with a path string, both set in the inspector and exposed read-only;
 * SpriteLoader loads these from Resources.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "spriteResource")]
public class SpriteResource : ScriptableObject
{
    [SerializeField]
    private Sprite sprite;

    [SerializeField]
    private string path;

    private const string Resources = "Resources";

    public Sprite Sprite { get { return sprite; } }
    public string Path { get { return path; } }

    private void OnValidate()
    {
    }
}
