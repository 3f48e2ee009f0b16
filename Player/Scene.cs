/*
 * Builds the demo's objects at startup in two passes over shared static lists. First it makes the
 * prefab trees and registers each with Resources under its own name. Engine.MakeAsset then marks
 * each one as an asset, so its scripts never wake, and drops the tree from the live object list.
 * After that it makes the scene roots inactive, fills in their scripts' fields, and activates
 * every root at the end, so each Awake sees those fields. Build is meant to run once, before the
 * first frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The engine's part of loading the show: the prefabs under the names that the scripts give
/// Resources.Load, and the scene's objects, each the plainest object that the scripts' lookups
/// need. The art is missing: a blank texture and an empty music file stand in for it.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The two lists are filled only by Root and Prefab. The roots list is emptied at the end of
    /// Build, but the prefabs list is kept.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>(), prefabs = new List<GameObject>();

    // Like the engine loading a scene: the objects are made inactive and their fields set, then all
    // are activated, so every Awake sees its fields.
    public static void Build()
    {
        // Points Application.dataPath at an Assets folder beside the running program.
        Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        // Registration comes before any root is activated, so a Resources.Load in any scene
        // script's Awake or Start already finds every prefab.
        Prefabs();
        foreach (GameObject prefab in prefabs)
            Resources.Register(prefab.name, prefab);

        // Only CameraRig is inactive, and the two objects under it are inactive in the hierarchy
        // through it. So the components added below do not wake until the roots are activated.
        GameObject camera = Make("Main Camera", Make("CameraRotator", Root("CameraRig")));
        // The parents sit at the origin with no rotation or scale, so the camera's world position
        // is also (0, 0, -100).
        camera.transform.localPosition = new Vector3(0f, 0f, -100f);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<Demo>();
        camera.AddComponent<CameraController>();

        // The single texture is 64 x 64 and, as a new Texture2D, all white.
        Root("NoderMain").AddComponent<NoderMain>().t2ds = new[] { new Texture2D(64, 64) };

        Root("Directional Light");
        Root("FCK_TEXT").AddComponent<FCK_TEXT>().transform.localPosition = new Vector3(4f, 10f, 0f);
        Root("EDISON_TEXT").AddComponent<EDISON_TEXT>().transform.localPosition = new Vector3(-4f, -10f, 0f);

        // Stars returns the Star component so that its field can be set while the root is still
        // inactive, before Star's Awake.
        Stars(Root("Stars"));
        GameObject purple = Root("PurpleRainbowStars");
        Stars(purple).killWhenRemovingPurpleRainbows = true;
        purple.AddComponent<ColorRamper>().colors = new[] { Color.red, Color.blue, new Color(0.360569f, 0f, 1f) };
        purple.AddComponent<ScaleRamper>().scales = new[] { Vector3.one, new Vector3(2f, 2f, 2f) };

        // The landscape's art is missing: each piece is a flat 100 x 100 grid, side by side.
        GameObject landscape = Root("Landscape");
        var pieces = new List<BeltalixMeshDeform>();
        // With i = -1, 0 and 1, the pieces sit at x = -100, 0 and 100. Each grid spans 100 units,
        // so neighbouring edges meet exactly: -50 + 100 = 50.
        for (int i = -1; i <= 1; i++)
        {
            GameObject piece = Make("Landscape " + i, landscape);
            piece.transform.localPosition = new Vector3(i * 100f, -60f, 100f);
            // Each piece gets a new Grid mesh of its own, so no two pieces share vertex arrays.
            piece.AddComponent<MeshFilter>().mesh = Grid();
            piece.AddComponent<MeshRenderer>().material = Material();
            // pieces[1] is the middle piece, the one made with i = 0.
            pieces.Add(piece.AddComponent<BeltalixMeshDeform>());
        }
        // The middle piece covers z = 50 to 150. At z = 200 the copy covers 150 to 250, directly
        // behind it.
        GameObject copy = Make("Landscape copy", landscape);
        copy.transform.localPosition = new Vector3(0f, -60f, 200f);
        // The copy's MeshFilter starts with no mesh.
        copy.AddComponent<MeshFilter>();
        copy.AddComponent<MeshRenderer>().material = Material();
        copy.AddComponent<MeshDuplicater>().qmd = pieces[1];

        // Roots wake in the order they were made, starting with the camera rig, and each root
        // wakes parents first.
        foreach (GameObject root in roots)
            root.SetActive(true);
        roots.Clear();
    }

    static void Prefabs()
    {
        // Every key handed to Resources.Register is the prefab's own name.
        Prefab("Nodes").AddComponent<Noder>();

        GameObject cube = Prefab("Cube");
        cube.AddComponent<ScaleToValue>();
        cube.AddComponent<Blink>();
        cube.AddComponent<PupilMovement>();

        GameObject timer = Prefab("DemoTimer");
        timer.AddComponent<TextMesh>();
        timer.AddComponent<MeshRenderer>();
        timer.AddComponent<DemoTimerMusic>();

        GameObject smallTear = Prefab("SmallTear");
        smallTear.AddComponent<MeshRenderer>().material = Material();
        GameObject cylinder = Make("cylinder", smallTear);
        cylinder.AddComponent<MeshRenderer>().material = Material();
        // Instantiate remaps this reference, so a copy of SmallTear points at its own cylinder,
        // not at the prefab's.
        smallTear.AddComponent<SmallTear>().cylinder = cylinder.transform;

        GameObject expensiveTear = Prefab("ExpensiveTear");
        Make("Sphere", Make("Graphics", expensiveTear)).AddComponent<MeshRenderer>().material = Material();
        ExpensiveTear tear = expensiveTear.AddComponent<ExpensiveTear>();
        // The three particle systems sit on separate child objects, and each copy's fields are
        // remapped to that copy's own children.
        tear.fizzle = Particles("Fizzle", expensiveTear);
        tear.dripple = Particles("Dripple", expensiveTear);
        tear.rainbow = Particles("Rainbow", expensiveTear);

        GameObject halfTab = Prefab("HalfTab");
        HalfTab pill = halfTab.AddComponent<HalfTab>();
        pill.topHalf = Make("topHalf", halfTab).transform;
        pill.bottomHalf = Make("bottomHalf", halfTab).transform;

        RainbowStar(Prefab("RainbowStar"));
        RainbowStar(Prefab("RainbowStar2")).gameObject.AddComponent<ScaleRamper>().scales = new[] { Vector3.one, new Vector3(2f, 2f, 2f) };

        GameObject colorNode = Prefab("RainbowColorNode");
        colorNode.AddComponent<ColorRamper>().colors = new[] { Color.red, Color.blue, Color.white };
        Particles("Particles", colorNode).gameObject.AddComponent<ParticleSystemRenderer>().material = Material();

        Prefab("RainbowSpawner").AddComponent<RainbowSpawn>();
        Prefab("TearDropStars").AddComponent<ParticleSystem>();

        GameObject crew = Prefab("CrewBeforePyramid");
        Clint clint = Sprite<Clint>("Clint", crew);
        // The three sprites are spread along x at -20, 0 and 20, with Kim raised to y = 5, and all
        // are scaled 10 x 10.
        clint.targetLocalPosition = new Vector3(-20f, 0f, 0f);
        clint.targetLocalScale = new Vector3(10f, 10f, 1f);
        Kim kim = Sprite<Kim>("Kim", crew);
        kim.targetLocalPosition = new Vector3(0f, 5f, 0f);
        kim.targetLocalScale = new Vector3(10f, 10f, 1f);
        Fara fara = Sprite<Fara>("Fara", crew);
        fara.targetLocalPosition = new Vector3(20f, 0f, 0f);
        fara.targetLocalScale = new Vector3(10f, 10f, 1f);

        // Wata outlives the pyramid, so it is not the pyramid's child.
        GameObject pyramidScene = Prefab("PyramidScene");
        GameObject pyramid = Make("Pyramid", pyramidScene);
        pyramid.AddComponent<Pyramid>().theEye = Make("theEye", pyramid).transform;
        GameObject water = Make("Wata", pyramidScene);
        water.AddComponent<MeshRenderer>().material = Material();
        water.AddComponent<Wata>();
        // SplashEmitter.Play calls GetComponent on its own object, which is why the script goes on
        // the same child as the ParticleSystem that Particles created.
        Particles("SplashEmitter", pyramidScene).gameObject.AddComponent<SplashEmitter>();
        Particles("LastStarParticleExplosion", pyramidScene).gameObject.AddComponent<LastStarParticleExplosion>();
        GameObject crewLogic = Make("PyramidCrewLogic", pyramidScene);
        PyramidCrewLogic crewSprites = crewLogic.AddComponent<PyramidCrewLogic>();
        crewSprites.clint1 = CrewSprite("clint1", crewLogic);
        crewSprites.clint2 = CrewSprite("clint2", crewLogic);
        CrewSprite("crew", crewLogic);
        CrewSprite("LastFCK", pyramidScene).gameObject.AddComponent<LastFCK>();
    }

    /// <summary>
    /// The particle system, its renderer and the Star script all go on the object passed in.
    /// </summary>
    static Star Stars(GameObject stars)
    {
        stars.AddComponent<ParticleSystem>();
        stars.AddComponent<ParticleSystemRenderer>().material = Material();
        return stars.AddComponent<Star>();
    }

    static RainbowStar RainbowStar(GameObject star)
    {
        RainbowStar script = star.AddComponent<RainbowStar>();
        script.rainbow = star.AddComponent<ParticleSystem>();
        return script;
    }

    static ParticleSystem Particles(string name, GameObject parent) => Make(name, parent).AddComponent<ParticleSystem>();

    static T Sprite<T>(string name, GameObject parent) where T : MonoBehaviour
    {
        GameObject sprite = Make(name, parent);
        sprite.AddComponent<SpriteRenderer>();
        return sprite.AddComponent<T>();
    }

    static SpriteRenderer CrewSprite(string name, GameObject parent)
    {
        GameObject sprite = Make(name, parent);
        SpriteRenderer renderer = sprite.AddComponent<SpriteRenderer>();
        // Transparent, as the scripts expect: their rampers start from this colour.
        renderer.color = new Color(1f, 1f, 1f, 0f);
        sprite.AddComponent<ColorRamperForSprites>();
        return renderer;
    }

    // A blank material: the art is missing.
    static Material Material()
    {
        var material = new Material();
        // Only _BaseColor is set; GetColor gives the default colour for any other property.
        material.SetColor("_BaseColor", Color.white);
        return material;
    }

    static Mesh Grid()
    {
        var vertices = new Vector3[11 * 11];
        var normals = new Vector3[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            // Vertex i lies in column i % 11 and row i / 11, at 10-unit steps from -50 to 50. For
            // example, i = 12 gives column 1 and row 1, so the vertex is at (-40, 0, -40).
            vertices[i] = new Vector3(i % 11 * 10f - 50f, 0f, i / 11 * 10f - 50f);
            normals[i] = new Vector3(0f, 1f, 0f);
        }
        // All 121 normals point straight up (+y).
        return new Mesh { vertices = vertices, normals = normals };
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        // A new GameObject starts at the origin, so setting the parent leaves it at local (0, 0,
        // 0).
        if (parent != null)
            go.transform.parent = parent.transform;
        return go;
    }

    static GameObject Root(string name)
    {
        GameObject go = Make(name);
        // Anything made under this object stays inactive until Build activates it.
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static GameObject Prefab(string name)
    {
        GameObject go = Make(name);
        // Kept inactive so that no component added here wakes before Resources.Register marks the
        // object as an asset.
        go.SetActive(false);
        prefabs.Add(go);
        return go;
    }
}
