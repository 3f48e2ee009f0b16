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
    static readonly List<GameObject> roots = new List<GameObject>(), prefabs = new List<GameObject>();

    // Like the engine loading a scene: the objects are made inactive and their fields set, then all
    // are activated, so every Awake sees its fields.
    public static void Build()
    {
        Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        Prefabs();
        foreach (GameObject prefab in prefabs)
            Resources.Register(prefab.name, prefab);

        GameObject camera = Make("Main Camera", Make("CameraRotator", Root("CameraRig")));
        camera.transform.localPosition = new Vector3(0f, 0f, -100f);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<Demo>();
        camera.AddComponent<CameraController>();

        Root("NoderMain").AddComponent<NoderMain>().t2ds = new[] { new Texture2D(64, 64) };

        foreach (GameObject root in roots)
            root.SetActive(true);
        roots.Clear();
    }

    static void Prefabs()
    {
        Prefab("Nodes").AddComponent<Noder>();

        GameObject cube = Prefab("Cube");
        cube.AddComponent<ScaleToValue>();
        cube.AddComponent<Blink>();
        cube.AddComponent<PupilMovement>();

        GameObject timer = Prefab("DemoTimer");
        timer.AddComponent<TextMesh>();
        timer.AddComponent<MeshRenderer>();
        timer.AddComponent<DemoTimerMusic>();
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent.transform;
        return go;
    }

    static GameObject Root(string name)
    {
        GameObject go = Make(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static GameObject Prefab(string name)
    {
        GameObject go = Make(name);
        go.SetActive(false);
        prefabs.Add(go);
        return go;
    }
}
