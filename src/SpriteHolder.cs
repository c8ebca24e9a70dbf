using UnityEngine;

/// <summary>
/// This class is used to conveniently load and unload sprites loaded by the SpriteLoader class.
///
/// Without this class, the Unity engine will help to unload the sprite when the new sprite is loaded and the old one gets tossed for garbage collection.
/// The issue is the Unity engine is too eager to unload the sprite.  The idea here is to use the ref counting of the SpriteLoader and have this object be responsible to
/// decrement the ref count. Since the old sprite is still around, the Unity engine won't unload it until the new sprite decrements the ref count of the old sprite.
///
/// The other alternative would be to always destroy and instantiate a new Image object every time the sprite changes.  I'm not 100% sure if this
/// would make the Unity engine only create and keep 1 copy of sprite regardless of how many game objects reference it.
///
/// Here is an example of how this might be used:
/// SpriteHolder spriteHolder = new SpriteHolder();
/// 
/// spriteHolder.Load("Resources://foo");
/// SpriteRenderer.sprite = spriteHolder.Sprite;
/// 
/// spriteHolder.Load("Resources://bar");
/// SpriteRenderer.sprite = spriteHolder.Sprite;
/// 
/// spriteHolder.Unload(); //Unload bar
/// spriteHolder.Unload(); //Somehow get here a second time.. really this is to catch a bug, but with this class it shouldn't happen.
/// </summary>
public class SpriteHolder
{
    private string path;
    private Sprite sprite;

    public string Path
    {
        get
        {
            return path;
        }
    }

    public Sprite Sprite
    {
        get
        {
            return sprite;
        }
    }

    /// <summary>
    /// Load a sprite from a resources folder, using the "Resources://" prefix.
    /// </summary>
    /// <param name="path"></param>
    public void Load(string path)
    {
        // Loading the path already held does nothing, so one holder never raises the ref count
        // twice for the same sprite.
        if (this.path != path)
        {
            //If we are holding onto a sprite, lets unload it first.
            Unload();
            // The old sprite's count drops before the new one rises. The old asset stays in memory
            // until SpriteLoader.CleanUp runs. If the load fails, path keeps the requested value
            // while sprite is null.
            this.path = path;

            //Sprite loader will handle if the sprite is already loaded in.
            SpriteLoader.Load(path, out sprite);
        }
    }

    /// <summary>
    /// Unload the sprite that is for this holder.  Automatically decrements the ref count for this sprite.
    ///
    /// Take care to only unload after doing a .Load();
    /// </summary>
    public void Unload()
    {
        // A repeated Unload finds sprite null and decrements nothing.
        if (null != sprite)
        {
            SpriteLoader.Unload(sprite);
        }

        path = string.Empty;
        sprite = null;
    }
}
