/*
 * Keeps one entry per sprite path, each with a reference count. Load fetches a SpriteResource from
 * Resources on the first request for a path and increments the count on every call. Unload finds
 * the entry holding the given sprite and decrements its count. CleanUp later unloads and drops
 * every entry at zero or below, so a sprite stays in memory after its count reaches zero until
 * CleanUp runs. While the singleton is not active, the static wrappers do nothing, and Load
 * returns false with a null sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;

public class SpriteLoader : Singleton<SpriteLoader>
{
    public const string ResourcesAddress = "Resources://";
    public const string FilesAddress = "File:///";

    public class SpriteInfo
    {
        public SpriteResource spriteResource;
        /// <summary>
        /// Starts at zero and is incremented by the Load that creates the entry, so a live entry
        /// holds at least one.
        /// </summary>
        public int refCount;

        public SpriteInfo(SpriteResource spriteResource)
        {
            this.spriteResource = spriteResource;
        }
    }

    private Dictionary<string, SpriteInfo> spriteInfos = new Dictionary<string, SpriteInfo>();

    public int SpritesLoaded { get { return spriteInfos.Count; } }
    public Dictionary<string, SpriteInfo> SpriteInfos { get { return spriteInfos; } }

    private bool _Load(string path, out Sprite retSprite)
    {
        SpriteInfo spriteInfo = null;

        if (!spriteInfos.TryGetValue(path, out spriteInfo))
        {
            SpriteResource spriteResource = null;

            if (path.Contains(ResourcesAddress))
            {
                spriteResource = LoadFromResources(path.Substring(ResourcesAddress.Length));
            }

            if (null == spriteResource)
            {
                Debug.Log("Failed to load sprite: " + path);

                retSprite = null;

                return false;
            }

            spriteInfo = new SpriteInfo(spriteResource);
            spriteInfos.Add(path, spriteInfo);
        }

        // Both a cache hit and a fresh load count, so each successful Load must be matched by one
        // Unload.
        spriteInfo.refCount++;

        retSprite = spriteInfo.spriteResource.Sprite;

        return true;
    }

    private SpriteResource LoadFromResources(string path)
    {
        SpriteResource spriteResource = null;

        try
        {
            spriteResource = Resources.Load<SpriteResource>(path);
        }
        catch (System.Exception e)
        {
            Debug.Log("Failed to load sprite at path: " + path);
            Debug.Log("Message: " + e.Message);
        }

        return spriteResource;
    }

    private void _Unload(Sprite sprite)
    {
        if (null != sprite)
        {
            var sourceSprites = spriteInfos.Values;
            // Lookup is by sprite reference, not by path, and only the first matching entry is
            // decremented.
            foreach (var spriteInfo in sourceSprites)
            {
                if (spriteInfo.spriteResource.Sprite == sprite)
                {
                    spriteInfo.refCount--;
                    break;
                }
            }
        }
    }

    private void _CleanUp()
    {
        List<string> removeItems = new List<string>(10);

        foreach (var x in spriteInfos)
        {
            SpriteInfo info = x.Value;

            if (info.refCount <= 0)
            {
                Resources.UnloadAsset(info.spriteResource);
                info.spriteResource = null;
                removeItems.Add(x.Key);
            }
        }

        // Keys are removed after the loop because a Dictionary cannot be modified while it is
        // being enumerated.
        for (int i = 0; i < removeItems.Count; i++)
        {
            spriteInfos.Remove(removeItems[i]);
        }
    }

    /// <summary>
    /// Load a sprite from the specified resources path.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="retSprite"></param>
    /// <returns>True if success (even if the data was already loaded in), false if error</returns>
    public static bool Load(string path, out Sprite retSprite)
    {
        if (Singleton<SpriteLoader>.IsActive)
        {
            return Instance._Load(path, out retSprite);
        }
        else
        {
            retSprite = null;
            return false;
        }
    }

    /// <summary>
    /// Unload a loaded sprite. It decrements the ref counter.
    /// </summary>
    /// <param name="sprite"></param>
    public static void Unload(Sprite sprite)
    {
        if (Singleton<SpriteLoader>.IsActive)
        {
            Instance._Unload(sprite);
        }
    }

    /// <summary>
    /// Unload any sprites with no references left.
    /// </summary>
    public static void CleanUp()
    {
        if (Singleton<SpriteLoader>.IsActive)
        {
            Instance._CleanUp();
        }
    }
}
