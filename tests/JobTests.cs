/*
 * Plays each job of the game through the commands a player types, starting from the scene that the
 * Play base builds and advances by one 0.02-second wait in its constructor. Tests drive input with
 * Press and Do, let time pass with wait commands or Until, and then check the result in three
 * places: Engine.objects, the Storage and ColonyManager lookups, and the text that Do returns.
 * They read shared engine state such as Engine.objects and Camera.main, and the assembly runs them
 * one at a time.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace StrongerTogether.Tests
{
    /// <summary>
    /// One test a job of the design, played from the opening scene.
    /// </summary>
    public class JobTests : Play
    {
        [Fact]
        public void StartShowsBlueprintsColonyBarAndStoredResources()
        {
            // The assertions below depend on the HUD layout: each line is indented by two spaces,
            // and the blueprint rows come in key order from 1 to 5, each followed by its icon and
            // then its material cost.
            string screen = Do("show");

            // At the start the colony bar shows 2 units at 0 percent, and the Axe Crafter row asks
            // for 2 Sticks.
            Assert.Contains("  Colony Units: 2 [0%]\n  Press 1 to place Axe Crafter\n  icon axe-crafter-plan\n  Sticks 2x\n", screen);
            Assert.Contains("  Press 2 to place Pickaxe Crafter\n  icon pickaxe-crafter-plan\n  Wood 2x\n", screen);
            Assert.Contains("  Press 3 to place Sword Crafter\n  icon sword-crafter-plan\n  Stone 2x\n", screen);
            Assert.Contains("  Press 4 to place Speed Shrine\n  icon speed-shrine-plan\n  Plank 1x\n", screen);
            Assert.Contains("  Press 5 to place Victory Rock\n  icon victory-rock-plan\n  Gem 1x\n", screen);
            Assert.DoesNotContain("Victory!", screen);
            Give("Wood", 3);
            // One 0.02-second frame lets the HUD refresh, and the stored Wood line then sits
            // between the colony bar and the first blueprint row.
            Assert.Contains("  Colony Units: 2 [0%]\n  Wood 3x\n  Press 1", Do("wait 0.02", "show"));
        }

        [Fact]
        public void RightDragPansEasedInsideBoundsAndScrollZoomsClamped()
        {
            // The right button is held at the origin and the pointer moves 20 to the right, which
            // pans the camera toward negative x; after one frame it has only eased part of the
            // way, so x lies strictly between 0 and the bound.
            Do("mouse 0 0", "down Mouse1", "mouse 20 0", "wait 0.02");

            Assert.InRange(Camera.main.transform.position.x, -7.9f, -0.01f);
            Do("wait 3", "up Mouse1");
            // Once settled, x stops at the left bound of -8, while z stays at -10 and the size
            // stays at 5.
            Assert.StartsWith("camera (-8.00, 0.00, -10.00) size 5.00", Do("show"));
            // One scroll step takes the size from 5 to 4, a large positive scroll stops at the
            // lower limit of 3.5, and a large negative scroll stops at the upper limit of 7.5.
            Assert.Contains("size 4.00", Do("scroll 1", "show"));
            Assert.Contains("size 3.50", Do("scroll 10", "show"));
            Assert.Contains("size 7.50", Do("scroll -20", "show"));
        }

        [Fact]
        public void ClickSelectsAndSecondClickDeselects()
        {
            Vector3 tree = Find("Tree").transform.position;

            // The Selection marker sits on the clicked node and the node's task enters the
            // backlog; the second click removes both.
            Press("Mouse0", tree);
            Assert.Equal(tree, Find("Selection").transform.position);
            Assert.Single(Colony.BacklogInteractable);
            Press("Mouse0", tree);
            Assert.Null(Find("Selection"));
            Assert.Empty(Colony.BacklogInteractable);
        }

        [Fact]
        public void IdleUnitWalksToTaskWorksItEachIntervalAndGainsXP()
        {
            // Takes the bush with the lowest x, and then the one unit with a target, which is the
            // unit that took the task.
            GameObject bush = Engine.objects.Where(o => o.name == "Bush").MinBy(o => o.transform.position.x);
            Press("Mouse0", bush.transform.position);
            ColonyUnitAI worker = Colony.ColonyUnits.Single(unit => unit.TargetInteractable != null);
            Animator animator = worker.GetComponent<Animator>();

            Assert.True(animator.GetBool("IsMoving"));
            // While walking, the worker is expected to be turned 180 degrees about y.
            Assert.Equal(Quaternion.Euler(0, 180, 0), worker.transform.rotation);
            Assert.True(Until(() => animator.GetBool("IsAttacking")));
            // After 1.5 seconds it has stopped walking but the bush still stands; one second later
            // the bush is gone, 1 Sticks is stored, the bar reads 25 percent and attacking has
            // stopped.
            Do("wait 1.5");
            Assert.False(animator.GetBool("IsMoving"));
            // These checks compare with == rather than Assert.Null, so a destroyed object that the
            // engine reports as equal to null counts as gone.
            Assert.True(bush != null);
            Do("wait 1");
            Assert.True(bush == null);
            Assert.Equal(1, Stored("Sticks"));
            Assert.Contains("Colony Units: 2 [25%]", Do("show"));
            Assert.False(animator.GetBool("IsAttacking"));
        }

        [Fact]
        public void BrokenNodePaysStorageAndIsReplacedOnItsSpotAfterTheDelay()
        {
            GameObject[] bushes = Engine.objects.Where(o => o.name == "Bush").ToArray();
            // The spot is copied now, because the bush object is destroyed once it breaks.
            Vector3 spot = bushes[0].transform.position;

            Press("Mouse0", spot);
            Assert.True(Until(() => bushes[0] == null));
            Assert.Equal(1, Stored("Sticks"));
            // Vector3's text contains parentheses and dots, so it is escaped, and the cue name
            // ends in a one-character variant.
            Assert.Matches($"audio break-. at {Regex.Escape(spot.ToString())}", Printed);
            Press("Mouse0", bushes[1].transform.position);
            // After 9.5 seconds nothing occupies the old spot yet; within a further 25 seconds a
            // new Bush, Tree or Rock must appear at exactly that position.
            Do("wait 9.5");
            Assert.DoesNotContain(Engine.objects, o => o.transform.position == spot);
            Assert.True(Until(() => Engine.objects.Any(o => o.transform.position == spot && o.name is "Bush" or "Tree" or "Rock"), 25));
        }

        [Fact]
        public void FirstSpawnPlacesEachKindAtFreeSpotsInsideBounds()
        {
            // The first spawn makes 5 bushes, 3 trees and 3 rocks. Each node lies within x of ±8
            // and y of ±4.5, and a 0.6 circle around it hits only one collider.
            Assert.Equal(5, Engine.objects.Count(o => o.name == "Bush"));
            Assert.Equal(3, Engine.objects.Count(o => o.name == "Tree"));
            Assert.Equal(3, Engine.objects.Count(o => o.name == "Rock"));
            foreach (ResourceController node in Object.FindObjectsOfType<ResourceController>())
            {
                Assert.InRange(node.transform.position.x, -8, 8);
                Assert.InRange(node.transform.position.y, -4.5f, 4.5f);
                Assert.Single(Physics2D.OverlapCircleAll(node.transform.position, 0.6f));
            }
        }

        [Fact]
        public void PickupGoesToStorageAndNeverComesBack()
        {
            // The click at (-3, 2) must leave exactly one Sticks Pickup, store 1 Sticks and play
            // the pickup cue; 30 seconds later there is still one pickup, so none has come back.
            Press("Mouse0", new Vector3(-3, 2, 0));

            Assert.True(Until(() => Engine.objects.Count(o => o.name == "Sticks Pickup") == 1));
            Assert.Equal(1, Stored("Sticks"));
            Assert.Contains("audio pickup-", Printed);
            Do("wait 30");
            Assert.Equal(1, Engine.objects.Count(o => o.name == "Sticks Pickup"));
        }

        [Fact]
        public void NumberKeysPlaceBlueprintsAtThePointerNeverOnTopOfAnything()
        {
            string[] names = { "Axe Crafter", "Pickaxe Crafter", "Sword Crafter", "Speed Shrine", "Victory Rock" };
            for (int key = 1; key <= 5; key++)
            {
                // Each key from 1 to 5 places its plan at the pointer's free spot, and the placed
                // cue is reported at the origin.
                Assert.Matches(@"audio placed-. at \(0.00, 0.00, 0.00\) volume", Press($"Alpha{key}", FreeSpots[key - 1]));
                Assert.Equal(FreeSpots[key - 1], Find(names[key - 1] + " Plan").transform.position);
            }

            // Pressing key 1 0.3 to the right of the second plan, or at the origin, prints nothing
            // and places nothing, so the backlog stays at five.
            Assert.Empty(Press("Alpha1", FreeSpots[1] + new Vector3(0.3f, 0, 0)));
            Assert.Empty(Press("Alpha1", Vector3.zero));
            Assert.Equal(5, Colony.BacklogInteractable.Count);
        }

        [Fact]
        public void RightClickRemovesOnlyAnUntakenBlueprint()
        {
            // The first right-click removes a plan that no unit has taken. Sticks then stay at 2
            // after a second, so nothing was spent on the removed plan.
            Press("Alpha1", FreeSpots[0]);
            Press("Mouse1", FreeSpots[0]);
            Assert.Null(Find("Axe Crafter Plan"));
            Give("Sticks", 2);
            Do("wait 1");
            Assert.Equal(2, Stored("Sticks"));

            // With 2 Sticks already stored, a unit takes the second plan, so the right-click
            // leaves it in place.
            Press("Alpha1", FreeSpots[0]);
            Press("Mouse1", FreeSpots[0]);
            Assert.NotNull(Find("Axe Crafter Plan"));
        }

        [Fact]
        public void UnitTakesPlanOnceMaterialIsStoredAndBuildingReplacesIt()
        {
            Press("Alpha1", FreeSpots[0]);
            // Without its material, the plan waits in the backlog.
            Do("wait 2");
            Assert.Single(Colony.BacklogInteractable);

            // Giving 3 Sticks lets a unit take the plan within one frame; it spends 2 and leaves
            // 1.
            Give("Sticks", 3);
            Do("wait 0.02");
            Assert.Empty(Colony.BacklogInteractable);
            Assert.Equal(1, Stored("Sticks"));

            // Its units die: the returned plan stays and the new unit doesn't pay for it again.
            Give("Sticks", 2);
            // Two F presses 0.2 seconds apart kill both units, as the F test below shows; the
            // right-click then leaves the returned plan in place.
            Do("key F", "wait 0.2", "key F");
            Press("Mouse1", FreeSpots[0]);
            Assert.Single(Colony.BacklogInteractable);
            // A full XP bar spawns a unit that finishes the building. Sticks stay at 1 + 2 = 3, so
            // the 2 already spent are not charged again.
            Colony.AddXP(Colony.MaxXP);
            Assert.True(Until(() => Find("Axe Crafter") != null));
            Assert.Equal(3, Stored("Sticks"));
            Assert.Equal(FreeSpots[0], Find("Axe Crafter").transform.position);
            Assert.Null(Find("Axe Crafter Plan"));
        }

        [Fact]
        public void CraftedToolGoesToTheHandAndOtherItemsToStorageBothForMaterial()
        {
            // BuildAndCraft gives 2 more, for 3 in total. The crafter costs 2 and crafting the axe
            // takes the last one, so the stock reaches 0.
            Give("Sticks", 1);
            BuildAndCraft("Alpha1", "Axe Crafter", "Sticks", 2, FreeSpots[0]);

            // Its crafter dies at work: the new units don't pay for the returned task again.
            Assert.True(Until(() => Stored("Sticks") == 0));
            Give("Sticks", 1);
            Do("key F", "wait 0.2", "key F");
            // Two full bars bring two new units; the crafter is gone once the axe is made.
            Colony.AddXP(Colony.MaxXP);
            Colony.AddXP(Colony.MaxXP);

            Assert.True(Until(() => Find("Axe Crafter") == null));
            // The held axe is drawn 0.3 to the right of its holder, and Sticks staying at 1 shows
            // the returned task was not paid for again.
            Vector3 hand = Holder("Axe").transform.position + new Vector3(0.3f, 0, 0);
            Assert.Contains($"Held Tool {hand} axe", Do("show"));
            Assert.Equal(1, Stored("Sticks"));

            // A non-tool item goes to storage instead: 1 Wood becomes 1 Plank, and the Sawmill
            // stays.
            Give("Wood", 1);
            Press("Mouse0", Find("Sawmill").transform.position);
            Assert.True(Until(() => Stored("Plank") == 1));
            Assert.Equal(0, Stored("Wood"));
            Assert.NotNull(Find("Sawmill"));
        }

        [Fact]
        public void SpeedShrineBoostsTheFirstWorkerToCompleteItAndGoes()
        {
            BuildAndCraft("Alpha4", "Speed Shrine", "Plank", 1, FreeSpots[0]);

            Assert.True(Until(() => Find("Speed Shrine") == null));
            // The speeds are sorted so that the order of the units doesn't matter: one unit
            // doubled from 4 to 8, and the other kept 4.
            float[] speeds = Colony.ColonyUnits.Select(unit => unit.GetComponent<Movement>().Speed).Order().ToArray();
            Assert.Equal(new[] { 4f, 8f }, speeds);
        }

        [Fact]
        public void EnemyPatrolsFleesWorkersAndOnlyASwordKillsItForLoot()
        {
            GameObject enemy = Find("Enemy");
            Rigidbody2D body = enemy.GetComponent<Rigidbody2D>();
            Vector3 start = enemy.transform.position;
            // The patrol speed is 2, checked to three decimals; clicking the enemy queues a task,
            // but after 2 seconds it has moved and the task is still waiting.
            Assert.Equal(2, body.velocity.magnitude, 3);
            Press("Mouse0", start);
            Do("wait 2");
            Assert.NotEqual(start, enemy.transform.position);
            Assert.Single(Colony.BacklogInteractable);

            BuildAndCraft("Alpha3", "Sword Crafter", "Stone", 3, FreeSpots[0]);
            int fled = 0, flashed = 0;
            // Each frame, a unit within 1.7 that is closer than 1.5 should make the enemy's
            // velocity 2 pointing away from that unit, and a red tint counts as a hit flash. The
            // loop ends when the enemy is destroyed.
            Assert.True(Until(() =>
            {
                if (enemy == null) return true;
                ColonyUnitAI near = Colony.ColonyUnits.Find(unit => Vector2.Distance(enemy.transform.position, unit.transform.position) <= 1.7f);
                Vector2 away = near == null ? Vector2.zero : enemy.transform.position - near.transform.position;
                if (near != null && away.magnitude < 1.5f)
                {
                    Assert.Equal(0, Vector2.Distance(body.velocity, away.normalized * 2), 2);
                    fled++;
                }
                if (enemy.GetComponent<SpriteRenderer>().color == Color.red) flashed++;
                return false;
            }));
            Assert.True(fled > 0 && flashed > 0);
            Assert.NotNull(Holder("Sword"));
            // Only the sword killed it: a unit holds a Sword and 1 Gem is stored as loot.
            Assert.Equal(1, Stored("Gem"));
        }

        [Fact]
        public void FullXPBarSpawnsAUnitOnAFreeSpotWithTheLevelUpCue()
        {
            // Four tasks fill the bar, since each one gave 25 percent in the worker test.
            Vector3[] tasks = Engine.objects.Where(o => o.name is "Bush" or "Sticks Pickup").Take(4).Select(o => o.transform.position).ToArray();
            foreach (Vector3 task in tasks) Press("Mouse0", task);

            Assert.True(Until(() => Colony.ColonyUnitCount == 3));
            Assert.Contains("audio level-up-", Printed);
            // After the level-up the bar resets to 0 percent and the third unit stands inside the
            // bounds.
            Assert.Contains("Colony Units: 3 [0%]", Do("wait 0.02", "show"));
            Vector3 newcomer = Colony.ColonyUnits[2].transform.position;
            Assert.InRange(newcomer.x, -8, 8);
            Assert.InRange(newcomer.y, -4.5f, 4.5f);
        }

        [Fact]
        public void FDamagesEveryUnitAndTheDeadReturnTheirTasks()
        {
            Press("Mouse0", Find("Bush").transform.position);

            // One F press tints both units red (r = 1, g = 0) without killing them. After 0.2
            // seconds they are white again, a second press kills both, and the bush task returns
            // to the backlog.
            string screen = Do("key F", "show");
            Assert.Equal(2, Regex.Matches(screen, @"Colony Unit .* Color \{ r = 1, g = 0").Count);
            Assert.Equal(2, Colony.ColonyUnitCount);
            Do("wait 0.2");
            Assert.Equal(Color.white, Colony.ColonyUnits[0].GetComponent<SpriteRenderer>().color);
            Assert.Contains("Colony Units: 0", Do("key F", "show"));
            Assert.Single(Colony.BacklogInteractable);
        }

        [Fact]
        public void EachUnitShowsANameFromItsListFollowingIt()
        {
            // Labels print a name from the fixed list and the unit's position. After one second of
            // walking, exactly one of the two lines has changed, so that label moved with its
            // unit.
            Regex label = new(@"  (Ada|Bram|Cleo|Dov|Esme|Finn) at \(.*\)");
            string[] before = label.Matches(Do("show")).Select(match => match.Value).ToArray();
            Press("Mouse0", Find("Bush").transform.position);
            Do("wait 1");
            string[] after = label.Matches(Do("show")).Select(match => match.Value).ToArray();

            Assert.Equal(2, before.Length);
            Assert.Equal(2, after.Length);
            Assert.Single(after.Except(before));
        }

        [Fact]
        public void CompletingTheVictoryBlueprintShowsTheVictoryTitle()
        {
            // With the Gem already stored, the victory rock is built without gathering, and then
            // the cue and title appear.
            Give("Gem", 1);
            Press("Alpha5", FreeSpots[0]);

            Assert.True(Until(() => Find("Victory Rock") != null));
            Assert.Contains("audio victory-", Printed);
            Assert.Contains("  Victory!", Do("wait 0.02", "show"));
        }

        [Fact]
        public void CuesPlayARandomClipAtEightyToHundredTwentyPercentFromAnimationEvents()
        {
            GameObject bush = Find("Bush");
            Press("Mouse0", bush.transform.position);
            Assert.True(Until(() => bush == null));

            // Every cue prints its name, the variant 1 or 2, its position and its volume.
            MatchCollection cues = Regex.Matches(Printed, @"audio (\w+)-([12]) at .* volume (.*)");
            Assert.All(cues, cue => Assert.InRange(float.Parse(cue.Groups[3].Value), 0.8f, 1.2f));
            Assert.Contains(cues, cue => cue.Groups[2].Value == "1");
            Assert.Contains(cues, cue => cue.Groups[2].Value == "2");
            Assert.Contains(cues, cue => cue.Groups[1].Value == "footstep");
            Assert.Contains(cues, cue => cue.Groups[1].Value == "punch");
            // The last footstep must come before the first punch, so walking ends before the
            // attack starts.
            Assert.True(cues.Last(cue => cue.Groups[1].Value == "footstep").Index < cues.First(cue => cue.Groups[1].Value == "punch").Index);
        }

        [Fact]
        public void EscapeQuits()
        {
            // Program.Play returns false on Escape, and later waits no longer advance the frame
            // count.
            Assert.False(Program.Play("key Escape"));
            int frame = Engine.frameCount;
            Program.Play("wait 1");
            Assert.Equal(frame, Engine.frameCount);
        }
    }
}
