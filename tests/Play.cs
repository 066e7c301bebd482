using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static System.FormattableString;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StrongerTogether.Tests
{
    /// <summary>
    /// Each test starts from the freshly built example scene and plays the commands a player types.
    /// </summary>
    public abstract class Play
    {
        /// <summary>
        /// Spots that the seeded scene leaves free.
        /// </summary>
        protected static readonly Vector3[] FreeSpots = { new(-2, -3.5f, 0), new(0, -3.5f, 0), new(2, -3.5f, 0), new(-4, -3.5f, 0), new(0, 3.5f, 0) };

        private readonly StringWriter output = new();

        protected Play()
        {
            Console.SetOut(output);
            Scene.Build();
            Do("wait 0.02");
        }

        /// <summary>
        /// All that the game has printed.
        /// </summary>
        protected string Printed => output.ToString();

        protected static Storage Storage => GameObject.FindGameObjectWithTag("Storage").GetComponent<Storage>();
        protected static ColonyManager Colony => GameObject.FindGameObjectWithTag("GameManager").GetComponent<ColonyManager>();

        /// <summary>
        /// Plays the commands and returns what they printed.
        /// </summary>
        protected string Do(params string[] commands)
        {
            int start = output.GetStringBuilder().Length;
            foreach (string command in commands) Program.Play(command);
            return output.ToString().Substring(start);
        }

        protected string Press(string key, Vector3 at) => Do(Invariant($"mouse {at.x} {at.y}"), "key " + key);

        protected static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

        protected static int Stored(string item) => Storage.inventory.Find(stack => stack.item.name == item).count;

        /// <summary>
        /// Puts a blueprint's material into storage, as gathering it would.
        /// </summary>
        protected static void Give(string item, int count)
        {
            FieldInfo field = typeof(HUDController).GetField("blueprintPrefabs", BindingFlags.Instance | BindingFlags.NonPublic);
            List<BlueprintController> blueprints = (List<BlueprintController>)field.GetValue(Camera.main.GetComponent<HUDController>());
            Storage.AddItem(blueprints.Select(blueprint => blueprint.Material.item).First(material => material.name == item), count);
        }

        /// <summary>
        /// Plays frame by frame until the condition holds; false if it doesn't within the time.
        /// </summary>
        protected bool Until(Func<bool> condition, float seconds = 60)
        {
            for (int frame = 0; !condition(); frame++)
            {
                if (frame * Engine.Step > seconds) return false;
                Do("wait 0.02");
            }
            return true;
        }

        /// <summary>
        /// Places a blueprint with its material given, waits for it to be built and marks the
        /// building for the workers.
        /// </summary>
        protected void BuildAndCraft(string key, string building, string material, int count, Vector3 spot)
        {
            Give(material, count);
            Press(key, spot);
            Assert.True(Until(() => Find(building) != null));
            Press("Mouse0", spot);
        }

        protected static ColonyUnitAI Holder(string tool) => Colony.ColonyUnits.Find(unit => unit.GetComponent<Equipment>().EquippedTool?.name == tool);
    }
}
