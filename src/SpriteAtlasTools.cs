using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// The system icons, kept in one sprite atlas: "<system name>B" normal, "R" abnormal, "T" label.
/// </summary>
public static class SpriteAtlasTools
{
    static SpriteAtlas systemIconAtlas;

    public static Sprite getSystemIcon(string name)
    {
        if (systemIconAtlas == null)
        {
            systemIconAtlas = Resources.Load<SpriteAtlas>("SpriteAtlas/SystemIcon");
        }
        return systemIconAtlas.GetSprite(name);
    }
}
