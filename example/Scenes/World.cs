// The levels' worlds: ground, walls, ceilings, candles and signs, built after the level's UI, managers and player.
using UnityEngine;

public static class World
{
    // the ground's top; a standing player's centre is Stand above it
    public const float GroundTop = -2, Stand = 1.2f;

    // the world's root, and the camera that follows the player
    public static void Begin(Level level)
    {
        level.world = B.Obj("World");
        var cam = B.Obj("Main Camera", level.player);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
    }

    /// <summary>A solid block without Rigidbody2D (ground, wall, ceiling) on the given layer.</summary>
    public static GameObject Block(Level level, string name, float left, float right, float bottom, float top, string layer = "Ground")
    {
        var go = B.Obj(name, level.world, (left + right) / 2, (bottom + top) / 2);
        go.layer = LayerMask.NameToLayer(layer);
        B.Box(go, right - left, top - bottom);
        B.Renderer(go, layer);
        return go;
    }

    public static Candle Candle(Level level, string name, string id, float x)
    {
        var go = B.Obj(name, level.world, x, GroundTop + Stand);
        var box = B.Box(go, 1, 2, true);
        var model = B.Obj("Model", go);
        B.Renderer(model, "Candle");
        B.Anim(model, ("Trigger", 0.5f, false, null));
        return B.Add<Candle>(go, ("candleId", id), ("boxCollider2D", box));
    }

    public static Sign Sign(Level level, string targetSceneName, float x)
    {
        var go = B.Obj("Sign", level.world, x, GroundTop + Stand);
        B.Renderer(go, "Sign");
        var capsule = go.AddComponent<CapsuleCollider2D>();
        capsule.size = new Vector2(2, 3);
        capsule.isTrigger = true;
        var headOut = B.Obj("HeadOutButton", go, 0, 2);
        B.Renderer(headOut, "HeadOutButton");
        return B.Add<Sign>(go, ("targetSceneName", targetSceneName), ("headOutButton", headOut), ("capsuleCollider2D", capsule));
    }

    /// <summary>Flat ground from left to right with walls at both ends.</summary>
    public static void Field(Level level, float left, float right)
    {
        Block(level, "Ground", left, right, GroundTop - 4, GroundTop);
        Block(level, "LeftWall", left - 2, left, GroundTop - 4, GroundTop + 30);
        Block(level, "RightWall", right, right + 2, GroundTop - 4, GroundTop + 30);
    }
}

public static class WhisperingMeadows
{
    public static void Scene() => Level.Build("Whispering Meadows", Build);

    public static void Build(Level level)
    {
        Geometry(level);
        Props.Build(level);
        Enemies.Build(level);
    }

    // ground with a gap at x 40..43 to fall through below y -200 (a running jump from the edge clears it), a ceiling
    // just above the player's head over x 14..22, walls to wall-slide at both ends, a candle on each side of the gap,
    // and the sign to "Place of Cultivation" at the far end
    public static void Geometry(Level level)
    {
        World.Begin(level);
        const float top = World.GroundTop;
        World.Block(level, "Ground", -40, 40, top - 4, top);
        World.Block(level, "Ground2", 43, 120, top - 4, top);
        World.Block(level, "LeftWall", -42, -40, top - 4, top + 30);
        World.Block(level, "RightWall", 120, 122, top - 4, top + 30);
        World.Block(level, "Ceiling", 14, 22, top + 2.1f, top + 3.5f, "Ceiling");
        World.Candle(level, "Candle1", "WhisperingMeadows-Candle1", -10);
        World.Candle(level, "Candle2", "WhisperingMeadows-Candle2", 60);
        World.Sign(level, "Place of Cultivation", 110);
    }
}

public static class PlaceOfCultivation
{
    public static void Scene() => Level.Build("Place of Cultivation", Build);

    public static void Build(Level level)
    {
        Geometry(level);
        Bosses.PlaceOfCultivation(level);
    }

    public static void Geometry(Level level)
    {
        World.Begin(level);
        World.Field(level, -20, 100);
        World.Sign(level, "Whispering Meadows", -10);
        World.Sign(level, "Castle Mystery", 90);
    }
}

public static class CastleMystery
{
    public static void Scene() => Level.Build("Castle Mystery", Build);

    public static void Build(Level level)
    {
        Geometry(level);
        Bosses.CastleMystery(level);
    }

    public static void Geometry(Level level)
    {
        World.Begin(level);
        World.Field(level, -20, 100);
        World.Sign(level, "Place of Cultivation", -10);
    }
}
