/*
 * Places one behaviour at a time on a hand-built object, steps the engine with Run, then checks
 * transforms, materials, particle state and whether the behaviour has removed itself. Place
 * imitates loading, so fields are set before the object becomes active. Material builds a material
 * carrying a _BaseColor, and Near is a tolerance check. Several tests pick their object out by
 * type, count or position, because other objects of that type may also be in the scene. Some
 * destroy what they built at the end.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The behaviours that the show does not place, each put on a plain object as Player makes its
/// prefabs, and the rules that the show rests on. They run after the show, in its collection.
/// </summary>
[Collection("Show")]
public class ComponentTests
{
    /// <summary>
    /// Steps round(seconds / frame) frames of equal length: 1.5 s at the default 1/64 s is 96
    /// frames, and 75.25 s at 0.25 s is 301. A time that is not a whole number of frames is rounded
    /// to the nearest count.
    /// </summary>
    internal static void Run(float seconds, float frame = 1f / 64f)
    {
        for (int i = 0; i < Math.Round(seconds / frame); i++)
            Engine.RunFrame(frame);
    }

    // Made inactive, its fields set, then activated, as the engine loads an object.
    internal static T Place<T>(GameObject go, Action<T> setFields = null) where T : MonoBehaviour
    {
        go.SetActive(false);
        T script = go.AddComponent<T>();
        // A null setFields leaves the component's default field values; RainbowVortex's test
        // relies on this.
        setFields?.Invoke(script);
        go.SetActive(true);
        return script;
    }

    static Material Material(Color color)
    {
        var material = new Material();
        material.SetColor("_BaseColor", color);
        return material;
    }

    /// <summary>
    /// Passes only when the gap is strictly below within, which is 0.01 by default. The failure
    /// message shows both values.
    /// </summary>
    static void Near(float expected, float actual, float within = 0.01f) => Assert.True(Math.Abs(expected - actual) < within, $"{expected} != {actual}");

    [Fact]
    public void TearGrowsShedsItsSleeveSwaysFadesToBlueAndRemovesItself()
    {
        var drop = new GameObject("Tear");
        MeshRenderer renderer = drop.AddComponent<MeshRenderer>();
        renderer.material = Material(new Color(1f, 0.3993f, 0f));
        var sleeve = new GameObject("cylinder");
        sleeve.transform.parent = drop.transform;
        ParticleSystem fizzle = new GameObject("Fizzle").AddComponent<ParticleSystem>();
        fizzle.transform.parent = drop.transform;
        ParticleSystem dripple = new GameObject("Dripple").AddComponent<ParticleSystem>();
        dripple.transform.parent = drop.transform;
        Place<Tear>(drop, t =>
        {
            t.cylinder = sleeve.transform;
            t.fizzle = fizzle;
            t.dripple = dripple;
        });

        // At 1.5 s the y scale must lie between 0.1 and 0.9, so the drop is part way through
        // growing.
        Run(1.5f);
        Assert.InRange(drop.transform.localScale.y, 0.1f, 0.9f);
        // By 3.5 s in all, the drop is at full scale, its sleeve is destroyed, both particle
        // systems play and a TearPingPongLocalPosition has been added.
        Run(2f);
        Assert.Equal(Vector3.one, drop.transform.localScale);
        // Compared with == rather than Assert.Null, because a destroyed object counts as null only
        // through the engine's == operator.
        Assert.True(sleeve == null);
        Assert.True(fizzle.isPlaying && dripple.isPlaying);
        Assert.NotNull(drop.GetComponent<TearPingPongLocalPosition>());

        Run(23f);
        Assert.True(drop.GetComponent<Tear>() == null);
        Color color = renderer.material.GetColor("_BaseColor");
        Near(0f, color.r);
        Near(1f, color.b);
    }

    [Fact]
    public void FlashingFadesTowardsRedThenPutsTheFinishedMaterialAndRemovesItself()
    {
        var go = new GameObject("Flashing");
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.material = Material(Color.white);
        Material finished = Material(Color.black);
        Place<Flashing>(go, f =>
        {
            f.flashDuration = 1f;
            f.finishedMaterial = finished;
        });

        // At 0.5 s of a 1 s flash, red stays at 1 while green has fallen to about 0.5. The 0.02
        // tolerance leaves room for one frame's step, about 0.016 of the fade.
        Run(0.5f);
        Color halfway = renderer.material.GetColor("_BaseColor");
        Near(1f, halfway.r);
        Near(0.5f, halfway.g, 0.02f);
        // At 1.1 s in all the flash is over. Assert.Same requires the very finished instance that
        // was assigned.
        Run(0.6f);
        Assert.Same(finished, renderer.material);
        Assert.True(go.GetComponent<Flashing>() == null);
    }

    [Fact]
    public void AllwaysRotateTurnsByItsRotationEverySecond()
    {
        var go = new GameObject("Spinner");
        Place<AllwaysRotate>(go, r => r.rotation = new Vector3(0f, 0f, 90f));
        // 64 frames of 1/64 s make one second, so a rate of 90 degrees per second on z ends at 90.
        Run(1f);
        Near(90f, go.transform.localRotation.eulerAngles.z);
    }

    [Fact]
    public void RotatorTurnsThroughATemporaryParentAndGivesTheObjectBack()
    {
        var oldParent = new GameObject("Old parent");
        var go = new GameObject("Turned");
        go.transform.parent = oldParent.transform;
        go.transform.localPosition = new Vector3(5f, 0f, 0f);
        Place<Rotator>(go, r =>
        {
            r.targetRotation = Quaternion.Euler(0f, 90f, 0f);
            r.duration = 1f;
        });

        // Half way through the turn, the object hangs under a helper named RainbowParentRotator.
        Run(0.5f);
        Assert.Equal("RainbowParentRotator", go.transform.parent.name);
        // After the turn, the object is back under its old parent with its local position
        // unchanged and turned 90 on y. The Rotator and the helper are both gone.
        Run(0.6f);
        Assert.Same(oldParent.transform, go.transform.parent);
        Assert.Equal(new Vector3(5f, 0f, 0f), go.transform.localPosition);
        Near(90f, go.transform.localRotation.eulerAngles.y);
        Assert.True(go.GetComponent<Rotator>() == null);
        Assert.Null(GameObject.Find("RainbowParentRotator"));
    }

    [Fact]
    public void RainbowVortexOpensOneRingOut200AndBackTo33()
    {
        var go = new GameObject("Vortex");
        go.transform.localPosition = new Vector3(0f, 0f, 50f);
        Place<RainbowVortex>(go);
        Run(3.1f);
        // The ring is picked out as the RainbowParent with 36 children. Array.Find gives null when
        // none matches, and the NotNull check catches that.
        RainbowParent ring = Array.Find(UnityEngine.Object.FindObjectsOfType<RainbowParent>(), p => p.transform.childCount == 36);
        Assert.NotNull(ring);
        // At 3.1 s, child 9 sits 200 out on local x with z at 0, and the ring is turned 180 on z.
        // Three seconds later the child has drawn back to 33, within 0.5.
        Near(200f, ring.transform.GetChild(9).localPosition.x);
        Near(0f, ring.transform.GetChild(9).localPosition.z);
        Near(180f, ring.transform.localRotation.eulerAngles.z);
        Run(3f);
        Near(33f, ring.transform.GetChild(9).localPosition.x, 0.5f);
        Assert.Equal(new Vector3(3f, 3f, 3f), ring.transform.GetChild(9).GetComponent<ScaleRamper>().scales[0]);
    }

    [Fact]
    public void RainbowSpawnFiresRingsOf18StarsRoundItself()
    {
        var rig = new GameObject("Rig");
        var spawner = new GameObject("RainbowSpawner");
        spawner.transform.parent = rig.transform;
        spawner.transform.localPosition = new Vector3(0f, 0f, 150f);
        Place<RainbowSpawn>(spawner);
        Run(1f);
        // The new ring is the one whose world position lies within 0.1 of the spawner's (squared
        // distance under 0.01).
        RainbowParent ring = Array.Find(UnityEngine.Object.FindObjectsOfType<RainbowParent>(),
            p => (p.transform.position - spawner.transform.position).sqrMagnitude < 0.01f);
        Assert.Equal(18, ring.transform.childCount);
        Run(1.1f);
        Near(33f, ring.transform.GetChild(0).localPosition.y, 0.5f);
        Near(0f, ring.transform.GetChild(0).localPosition.z);
        // Destroying the rig also takes its child spawner.
        UnityEngine.Object.Destroy(rig);
    }

    [Fact]
    public void ARainbowRingFlipsTo90OnXAndKeepsItsSpin()
    {
        var go = new GameObject("Ring");
        RainbowParent ring = Place<RainbowParent>(go, p => p.endV = new Vector3(0f, 0f, 180f));
        Run(1.5f);
        // The spin read here is what the flip must keep: y and z carry into the target, and x
        // becomes 90.
        Vector3 spin = go.transform.localRotation.eulerAngles;
        Assert.InRange(spin.z, 80f, 100f);

        // Only this ring's own handler is invoked, found among the static event's listeners by its
        // target, so other rings on the same event are left alone.
        Array.Find(Show.Listeners("OnlFlippRainbows90").GetInvocationList(), d => ReferenceEquals(d.Target, ring)).DynamicInvoke();
        // Compared component by component within 0.01, so the target must equal Euler(90, y, z)
        // with the same signs, not only describe the same rotation.
        Quaternion target = go.GetComponent<Rotator>().targetRotation, expected = Quaternion.Euler(90f, spin.y, spin.z);
        Near(expected.x, target.x);
        Near(expected.y, target.y);
        Near(expected.z, target.z);
        Near(expected.w, target.w);
        Run(1f / 64f);
        // The root is destroyed rather than the object itself, so any parent placed above it goes
        // too.
        UnityEngine.Object.Destroy(go.transform.root.gameObject);
    }
}
