// The host's part, in place of the editor's scene 0 and its prefabs: builds them in code, with the
// fewest objects that let every job run. The prefabs, like assets, are built once and kept through
// scene loads, under an inactive holder so they never wake and are never found.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scene0
{
    /// <summary>
    /// These are kept across calls of Build, so every scene load wires its new Manager to the same
    /// prefabs and assets.
    /// </summary>
    static GameObject prefabs, emptyLevel, premadeLevel;
    static List<Texture> textures;
    static List<Sprite> patterns, ranks;
    static Sprite defaultRank;
    static Material bgColor, bgTiles;

    public static void Build()
    {
        // The prefabs are built only on the first call: the holder is marked to stay through scene
        // loads, so on later calls it still tests true.
        if (!prefabs)
        {
            BuildPrefabs();
        }

        new GameObject("Globals").AddComponent<Globals>();
        // AddComponent wakes an active object at once, so any Awake of Manager runs before the
        // fields below are set; they are in place by its Start on a later frame.
        Manager manager = new GameObject("Manager").AddComponent<Manager>();

        manager.homeUI = new GameObject("Home panel");
        manager.ingameUI = new GameObject("In-game panel");
        manager.afterGameUI = new GameObject("After-game panel");
        manager.homeLevelText = Child(manager.homeUI, "Home level text").AddComponent<Text>();
        manager.levelText = Child(manager.ingameUI, "Level text").AddComponent<Text>();
        manager.percentageText = Child(manager.ingameUI, "Percentage").AddComponent<Text>();
        manager.percentageText.gameObject.AddComponent<Animation>();
        // With no parent the flash badge is a root object, outside all three panels.
        manager.flashImage = Badge(null, "Flash").gameObject;

        manager.colorOfCirclesUI = new Color(1, 1, 1, 0.2f);
        manager.circleUIList = new List<Image>();
        // Three markers, one for each circle of the premade level, all starting at the translucent
        // white above.
        for (int i = 0; i < 3; i++)
        {
            manager.circleUIList.Add(Badge(manager.ingameUI, "Circle marker " + i));
            manager.circleUIList[i].color = manager.colorOfCirclesUI;
        }

        manager.rankImagesList = new List<Image>();
        // One rank image per rank sprite, three in all, each paired with an entry of
        // levelOfEachRankList.
        for (int i = 0; i < ranks.Count; i++)
        {
            manager.rankImagesList.Add(Badge(manager.homeUI, "Rank " + i));
        }
        manager.rankSpritesList = ranks;
        manager.defaultRankImage = defaultRank;
        manager.levelOfEachRankList = new List<int> { 0, 1, 3 };

        manager.texturesList = textures;
        manager.colorsOfBG = new List<Color> { new Color(0.9f, 0.5f, 0.4f, 1), new Color(0.4f, 0.6f, 0.9f, 1), new Color(0.5f, 0.8f, 0.5f, 1) };
        manager.patternsOfBG = patterns;
        manager.bgMaterialColor = bgColor;
        manager.bgMaterialTiles = bgTiles;

        manager.levelsList = new List<GameObject> { premadeLevel };
        manager.emptyLevelPrefab = emptyLevel;
    }

    static void BuildPrefabs()
    {
        // Wake returns at once for an object that is not active in hierarchy, and
        // FindObjectsOfType skips such objects, so nothing under this holder gets Awake, Start or
        // Update or is found. A clone copies each object's own active state, so clones are active.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Object.DontDestroyOnLoad(prefabs);
        textures = new List<Texture>();
        patterns = new List<Sprite>();
        ranks = new List<Sprite>();
        defaultRank = Blank();
        bgColor = new Material();
        bgTiles = new Material();
        for (int i = 0; i < 3; i++)
        {
            textures.Add(new Texture2D(128, 128));
            patterns.Add(Blank());
            ranks.Add(Blank());
        }

        GameObject fitParticles = Particles("Slice fit particles");
        GameObject destroyParticles = Particles("Slice destroy particles");
        List<GameObject> slices = new List<GameObject>();
        // Slices of 5, 8, 10, 11 and 13 slots, in that order, so index 4 below is the 13-slot
        // slice.
        foreach (int slots in new[] { 5, 8, 10, 11, 13 })
        {
            slices.Add(Slice(slots, fitParticles, destroyParticles));
        }

        GameObject finishParticles = Particles("Finish particles");
        GameObject circlePrefab = Circle(prefabs, "Circle", finishParticles);

        // A Level with no circles list, next to the premade level whose circles are built below.
        emptyLevel = Child(prefabs, "Empty level");
        Level level = emptyLevel.AddComponent<Level>();
        level.circlePrefab = circlePrefab;
        level.slicesPrefabsList = slices;

        // The first, premade level: three easy circles on the 13-slot slices.
        premadeLevel = Child(prefabs, "Level 1");
        Level premade = premadeLevel.AddComponent<Level>();
        premade.circlePrefab = circlePrefab;
        premade.slicesPrefabsList = slices;
        premade.circlesList = new List<GameObject>();
        // For each circle i, the total slices and how many start on it: circle 0 gets 3 and 1,
        // circle 1 gets 2 and 1, circle 2 gets 3 and 2.
        int[] totals = { 3, 2, 3 }, initials = { 1, 1, 2 };
        for (int i = 0; i < 3; i++)
        {
            GameObject circle = Circle(premadeLevel, "Circle " + i, finishParticles);
            // The circles sit 20 units apart on x, at 0, 20 and 40.
            circle.transform.localPosition = new Vector3(i * 20, 0, 0);
            Circle c = circle.GetComponent<Circle>();
            c.slicePrefab = slices[4];
            c.totalSlicesOnCircle = totals[i];
            c.numberOfInitialSlices = initials[i];
            // The speeds are 60, 90 and 120; only the middle circle moves the other way.
            c.speedOfRotation = 60 + 30 * i;
            c.distanceOfRotation = -3;
            c.directionOfMovement = i == 1 ? -1 : 1;
            premade.circlesList.Add(circle);
        }
    }

    static GameObject Slice(int slots, GameObject fitParticles, GameObject destroyParticles)
    {
        // Each slice is a root, then Body, then Mesh; the Mesh carries the slice tag, the collider
        // and its SliceCollider, one unit below the root.
        GameObject root = Child(prefabs, "Slice " + slots);
        root.AddComponent<SliceMovement>().sliceFitParticle = fitParticles;
        GameObject body = Child(root, "Body");
        body.AddComponent<Rigidbody>();
        body.AddComponent<Animation>();
        GameObject mesh = Child(body, "Mesh");
        mesh.tag = "slice";
        mesh.transform.localPosition = new Vector3(0, -1, 0);
        mesh.AddComponent<MeshRenderer>();
        // A little under half the distance between neighbouring slots, 360 / slots whole degrees
        // apart at radius 1: neighbours never touch, and a throw onto a taken slot does.
        mesh.AddComponent<MeshCollider>().radius = 0.95f * System.MathF.Sin(360 / slots * System.MathF.PI / 360);
        mesh.AddComponent<SliceCollider>().destroyParticlesPrefab = destroyParticles;
        Child(body, "Trail").AddComponent<TrailRenderer>();
        return root;
    }

    static GameObject Circle(GameObject parent, string name, GameObject finishParticles)
    {
        GameObject circle = Child(parent, name);
        circle.AddComponent<Circle>().finishParticles = finishParticles;
        circle.AddComponent<Animation>();
        return circle;
    }

    static GameObject Particles(string name)
    {
        GameObject particles = Child(prefabs, name);
        particles.AddComponent<ParticleSystem>();
        return particles;
    }

    static Image Badge(GameObject parent, string name)
    {
        GameObject badge = Child(parent, name);
        badge.AddComponent<Shadow>();
        badge.AddComponent<Animation>();
        return badge.AddComponent<Image>();
    }

    /// <summary>
    /// Each sprite gets its own 128 by 128 texture.
    /// </summary>
    static Sprite Blank() => new Sprite { texture = new Texture2D(128, 128) };

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // A null parent leaves the child at the root of the scene.
        child.transform.parent = parent?.transform;
        return child;
    }
}
