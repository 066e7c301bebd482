// Does the Unity editor's part, which can't be had here: builds the items, cues, prefabs and the
// opening scene in code, filling their serialized fields as the scene files would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UIElements;
using Object = UnityEngine.Object;

namespace StrongerTogether
{
    public static class Scene
    {
        /// <summary>
        /// Empties the world and builds the opening scene; the first frame starts it.
        /// </summary>
        public static void Build()
        {
            // The world is emptied first so a second build keeps nothing of the first. The fixed
            // seed gives every later random draw the same sequence on each run.
            Engine.Reset();
            UnityEngine.Random.InitState(1);

            Item sticks = Asset<Item>("Sticks");
            Item wood = Asset<Item>("Wood");
            Item plank = Asset<Item>("Plank");
            Item stone = Asset<Item>("Stone");
            Item gem = Asset<Item>("Gem");
            ToolItem axe = Tool("Axe", ResourceType.Wood);
            ToolItem pickaxe = Tool("Pickaxe", ResourceType.Stone);
            ToolItem sword = Tool("Sword", ResourceType.Animal);
            AudioCue footstep = Cue("footstep");
            AudioCue breakCue = Cue("break");

            // Each call makes a new prefab. The three tool crafters stay templates held by their
            // plans, while the Sawmill below is placed straight into the world.
            GameObject Crafter(string name, Item crafted, Item material) =>
                With<CraftingBuilding>(Prefab(name), ("craftedItem", Stack(crafted, 1)), ("requiredMaterial", Stack(material, 1)), ("targetProgress", 3)).gameObject;

            // The plan prefab is named after the building plus " Plan". isVictoryBlueprint is true
            // only when the building prefab has a Victory component, which here is only Victory
            // Rock. The material stack is assigned directly rather than through With.
            GameObject Blueprint(string name, GameObject building, Item material, int count)
            {
                BlueprintController blueprint = With<BlueprintController>(Prefab(name + " Plan"), ("building", building), ("displayName", name),
                    ("isVictoryBlueprint", building.GetComponent<Victory>() != null), ("victoryCue", Cue("victory")), ("isSelectable", false), ("targetProgress", 3));
                blueprint.material = Stack(material, count);
                return blueprint.gameObject;
            }

            // Every resource prefab gets a stack of one dropped item, the shared break cue and a
            // targetProgress of 3.
            SpawnData Resource(string name, ResourceType type, Item drop, int count) => new()
            {
                prefab = With<ResourceController>(Prefab(name), ("resourceType", type), ("resourceDrop", Stack(drop, 1)), ("breakCue", breakCue), ("targetProgress", 3)).gameObject,
                count = count,
                collisionCheckRadius = 0.6f,
            };

            GameObject speedShrine = Prefab("Speed Shrine");
            With<SpeedBoostBuilding>(speedShrine, ("targetProgress", 3));
            GameObject victoryRock = Prefab("Victory Rock");
            // Victory takes no fields, but its presence is what marks the Victory Rock plan in
            // Blueprint.
            With<Victory>(victoryRock);
            // The order matters: PlayerController's five plan fields pick these by index, and the
            // HUD gets all five in this order.
            List<GameObject> blueprints = new()
            {
                Blueprint("Axe Crafter", Crafter("Axe Crafter", axe, sticks), sticks, 2),
                Blueprint("Pickaxe Crafter", Crafter("Pickaxe Crafter", pickaxe, wood), wood, 2),
                Blueprint("Sword Crafter", Crafter("Sword Crafter", sword, stone), stone, 2),
                Blueprint("Speed Shrine", speedShrine, plank, 1),
                Blueprint("Victory Rock", victoryRock, gem, 1),
            };

            // The tag is set on the template. Instantiate copies it to each live unit.
            GameObject unit = Prefab("Colony Unit", 0.2f);
            unit.tag = "ColonyUnit";
            // A radius of 0 gives no collider, so overlap queries never find the tool. As a child
            // it is copied with each unit and sits 0.3 to its right.
            GameObject heldTool = Prefab("Held Tool", 0);
            heldTool.transform.parent = unit.transform;
            heldTool.transform.localPosition = new Vector3(0.3f, 0, 0);
            With<Rigidbody2D>(unit);
            With<Movement>(unit, ("footstepCue", footstep));
            With<ColonyUnitAI>(unit);
            With<Health>(unit);
            // While IsMoving is true, every 0.4 seconds the unit gets a PlayFootstepCue message.
            // While IsAttacking is true, it gets PlayHitCue every second.
            With<Animator>(unit).events.AddRange(new[] { ("IsMoving", "PlayFootstepCue", 0.4f), ("IsAttacking", "PlayHitCue", 1f) });
            // The renderer belongs to the template's child. Instantiate remaps the reference to
            // each copy's own held tool.
            With<Equipment>(unit, ("equipmentRenderer", heldTool.GetComponent<SpriteRenderer>()), ("noToolAttackCue", Cue("punch")));
            With<UIDocument>(unit).visualTreeAsset = View("DisplayName");
            With<DisplayNameHUD>(unit, ("offset", new Vector2(0, 0.6f)), ("names", new List<string> { "Ada", "Bram", "Cleo", "Dov", "Esme", "Finn" }));

            GameObject gameManager = new("Game Manager") { tag = "GameManager" };
            With<ColonyManager>(gameManager, ("xpPerLevel", 20), ("colonyUnitPrefab", unit), ("spawnBounds", new Vector2(16, 9)), ("levelUpCue", Cue("level-up")));
            With<PlayerController>(gameManager, ("selectionPrefab", Prefab("Selection", 0)), ("buildingPlacedCue", Cue("placed")),
                ("axeCrafterPrefab", blueprints[0]), ("pickaxeCrafterPrefab", blueprints[1]), ("swordCrafterPrefab", blueprints[2]),
                ("speedboostPrefab", blueprints[3]), ("victoryRockPrefab", blueprints[4]));
            Place(gameManager, 0, 0);

            GameObject storage = Prefab("Storage", 0.5f);
            storage.tag = "Storage";
            With<Storage>(storage);
            Place(storage, 0, 0);

            // The camera is built as a template at z -10. The copy made below keeps that position,
            // and Camera.main finds only the live copy.
            GameObject camera = new("Main Camera") { tag = "MainCamera" };
            camera.transform.localPosition = new Vector3(0, 0, -10);
            With<Camera>(camera);
            With<CameraController>(camera, ("bounds", new Vector2(16, 9)));
            With<UIDocument>(camera).visualTreeAsset = View("HUD");
            With<HUDController>(camera, ("resourceStack", View("ResourceStack")), ("blueprintInfo", View("BlueprintInfo")),
                ("blueprintPrefabs", blueprints.ConvertAll(blueprint => blueprint.GetComponent<BlueprintController>())));
            // Instantiate is called without a position so the copy keeps the template's (0, 0,
            // -10). Place would set z to 0.
            Object.Instantiate(camera);

            GameObject spawner = new("Resource Spawner");
            With<ResourceSpawner>(spawner, ("spawnBounds", new Vector2(16, 9)), ("resources", new List<SpawnData>
            {
                Resource("Bush", ResourceType.Fragile, sticks, 6),
                Resource("Tree", ResourceType.Wood, wood, 4),
                Resource("Rock", ResourceType.Stone, stone, 4),
            }));
            Place(spawner, 0, 0);

            Place(Crafter("Sawmill", plank, wood), -6, -3.5f);
            // One pickup template placed twice gives two separate live pickups.
            GameObject pickup = Prefab("Sticks Pickup");
            With<ResourcePickup>(pickup, ("pickup", Stack(sticks, 1)), ("pickUpCue", Cue("pickup")), ("targetProgress", 1));
            Place(pickup, -3, 2);
            Place(pickup, 3, -3);

            GameObject enemy = Prefab("Enemy");
            With<Rigidbody2D>(enemy);
            With<Movement>(enemy, ("defaultSpeed", 2f), ("footstepCue", footstep));
            With<EnemyAI>(enemy, ("dropItem", Stack(gem, 1)), ("swordTool", sword), ("targetProgress", 3));
            Place(enemy, 6, 3.5f);

            Place(unit, -1, -1.5f);
            Place(unit, 1, -1.5f);
        }

        private static void Place(GameObject prefab, float x, float y) => Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);

        /// <summary>
        /// A template with a sprite named after it and, unless the radius is 0, a circle collider.
        /// </summary>
        private static GameObject Prefab(string name, float radius = 0.4f)
        {
            GameObject prefab = new(name);
            // The sprite name is the object name in lower case with hyphens for spaces, so "Speed
            // Shrine" prints as speed-shrine.
            prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name.ToLowerInvariant().Replace(' ', '-') };
            // Only circle colliders are found by the physics overlap queries, so an object made
            // with radius 0 is never hit by them.
            if (radius > 0) prefab.AddComponent<CircleCollider2D>().radius = radius;
            return prefab;
        }

        /// <summary>
        /// Adds a component and fills its serialized fields, its base classes' included.
        /// </summary>
        private static T With<T>(GameObject gameObject, params (string name, object value)[] fields) where T : Component
        {
            T component = gameObject.AddComponent<T>();
            foreach ((string name, object value) in fields)
            {
                FieldInfo field = null;
                // The search climbs base classes until one declares the field. A name that no
                // class declares climbs past object to a null type and throws
                // NullReferenceException.
                for (Type type = typeof(T); field == null; type = type.BaseType)
                {
                    field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                }
                // SetValue throws when the value's type does not fit the field's type.
                field.SetValue(component, value);
            }
            return component;
        }

        private static T Asset<T>(string name) where T : ScriptableObject, new()
        {
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        private static ToolItem Tool(string name, ResourceType resourceType)
        {
            ToolItem tool = Asset<ToolItem>(name);
            tool.resourceType = resourceType;
            // The tool's sprite name keeps any spaces, and its attack cue is the sprite name plus
            // "-hit", as in axe-hit.
            tool.sprite = new Sprite { name = name.ToLowerInvariant() };
            tool.attackCue = Cue(tool.sprite.name + "-hit");
            return tool;
        }

        /// <summary>
        /// A cue of two placeholder clips.
        /// </summary>
        private static AudioCue Cue(string name)
        {
            AudioCue cue = Asset<AudioCue>(name);
            // The clips are named after the cue, as in footstep-1 and footstep-2.
            cue.clips = new List<AudioClip> { new() { name = name + "-1" }, new() { name = name + "-2" } };
            return cue;
        }

        private static ItemStack Stack(Item item, int count) => new() { item = item, count = count };

        /// <summary>
        /// Views load from the UI folder beside the executable, so View("HUD") reads UI/HUD.uxml.
        /// </summary>
        private static VisualTreeAsset View(string name) => VisualTreeAsset.Load(Path.Combine(AppContext.BaseDirectory, "UI", name + ".uxml"));
    }
}
