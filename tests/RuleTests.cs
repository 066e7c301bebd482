/*
 * Checks, from the same seeded scene, the rules the jobs depend on: which tool opens which node,
 * how Storage keeps stacks, and how XP carries into levels.
 */
using UnityEngine;
using Xunit;

namespace StrongerTogether.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests : Play
    {
        [Fact]
        public void EachToolOpensItsOwnResourceTypeOnly()
        {
            // Without tools, the tree and rock tasks stay in the backlog; once the axe exists, the
            // tree gives 1 Wood while the rock and its task remain.
            GameObject tree = Find("Tree");
            GameObject rock = Find("Rock");
            Press("Mouse0", tree.transform.position);
            Press("Mouse0", rock.transform.position);
            Do("wait 10");
            Assert.Equal(2, Colony.BacklogInteractable.Count);

            BuildAndCraft("Alpha1", "Axe Crafter", "Sticks", 3, FreeSpots[0]);
            Assert.True(Until(() => tree == null));
            Assert.Equal(1, Stored("Wood"));
            Assert.Contains("audio axe-hit-", Printed);
            Do("wait 10");
            Assert.True(rock != null);
            Assert.Single(Colony.BacklogInteractable);
        }

        [Fact]
        public void StorageKeepsOneStackAnItemAndDropsAnEmptyOne()
        {
            Item wood = ScriptableObject.CreateInstance<Item>();
            Item stone = ScriptableObject.CreateInstance<Item>();

            // Adding wood twice merges into one stack of 5, removing unstored stone adds no stack,
            // and removing all 5 drops the stack.
            Storage.AddItem(wood, 2);
            Storage.AddItem(wood, 3);
            Storage.RemoveItem(stone, 1);
            Assert.Single(Storage.inventory);
            Assert.True(Storage.HasItem(wood, 5));
            Assert.False(Storage.HasItem(wood, 6));
            Assert.False(Storage.HasItem(stone, 1));
            Storage.RemoveItem(wood, 5);
            Assert.Empty(Storage.inventory);
        }

        [Fact]
        public void XPCarriesOverAndGivesOneLevelACall()
        {
            // 15 + 10 leaving 5 implies a 20-point bar. Adding 45 gives 50, which drops to 30 with
            // only one new unit, so a single call levels up once.
            Colony.AddXP(15);
            Colony.AddXP(10);
            Assert.Equal(5, Colony.CurrentXP);
            Assert.Equal(3, Colony.ColonyUnitCount);

            Colony.AddXP(45);
            Assert.Equal(30, Colony.CurrentXP);
            Assert.Equal(4, Colony.ColonyUnitCount);
        }
    }
}
