/*
 * Tracks the colony's worker units and the backlog of selected interactables that workers pull
 * tasks from. Workers tagged in the scene are collected at Start, and destroyed ones are pruned
 * every frame. Completed tasks feed XP in through AddXP. Each full level spawns a new worker at a
 * random spot free of colliders and plays the level-up cue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StrongerTogether
{
    public class ColonyManager : MonoBehaviour
    {
        [SerializeField] 
        private int xpPerLevel = 100;
        [SerializeField]
        private GameObject colonyUnitPrefab;
        [SerializeField]
        private Vector2 spawnBounds;
        [SerializeField]
        private float spawnCollisionRadius = 0.5f;
        [SerializeField]
        private AudioCue levelUpCue;

        public int CurrentXP { get; private set; }
        public int MaxXP => xpPerLevel;
        public int ColonyUnitCount => ColonyUnits.Count;
        public List<ColonyUnitAI> ColonyUnits { get; private set; } = new();
        public List<Interactable> BacklogInteractable { get; private set; } = new();

        private void Start()
        {
            foreach (GameObject unit in GameObject.FindGameObjectsWithTag("ColonyUnit"))
            {
                ColonyUnits.Add(unit.GetComponent<ColonyUnitAI>());
            }
        }

        private void Update()
        {
            RemoveNullUnitRefs();
        }

        /// <summary>
        /// Adds an interactable to the backlog
        /// </summary>
        /// <param name="interactable">Interactable reference</param>
        public void AddInteractable(Interactable interactable)
        {
            // A task returned by a dying unit, or selected again, is not queued twice.
            if (BacklogInteractable.Contains(interactable)) return;

            BacklogInteractable.Add(interactable);
        }

        /// <summary>
        /// Removes an interactable from the backlog
        /// </summary>
        /// <param name="interactable">Interactable reference</param>
        public void RemoveInteractable(Interactable interactable)
        {
            BacklogInteractable.Remove(interactable);
        }
        
        /// <summary>
        /// Pulls from the interactable backlog
        /// Removes the interactable from the backlog
        /// </summary>
        /// <param name="aiUnit">Who called for the pull</param>
        public Interactable PullBacklogInteractable(ColonyUnitAI aiUnit)
        {
            // Tasks are offered in backlog order, so earlier entries get first claim on materials
            // in storage.
            foreach (Interactable interactable in BacklogInteractable)
            {
                // CanInteract can do more than answer: some implementations take materials from
                // storage when they agree.
                if (!interactable.CanInteract(aiUnit)) continue;

                // The return right after Remove is what allows this loop to change the list it
                // iterates; continuing to enumerate after the removal would throw.
                BacklogInteractable.Remove(interactable);

                return interactable;
            }
            
            return null;
        }

        public void AddXP(int amount)
        {
            CurrentXP += amount;
            // At most one level is granted per call. At 95 XP, adding 250 gives 345, one unit
            // spawns, and 245 remains until the next call.
            if (CurrentXP >= xpPerLevel)
            {
                CurrentXP -= xpPerLevel;
                LevelUp();
            }
        }

        private void RemoveNullUnitRefs()
        {
            // The loop runs backward so that RemoveAt does not shift entries not yet visited.
            // Unity's == treats destroyed units as null.
            for (int i = ColonyUnits.Count - 1; i > -1; i--)
            {
                if (ColonyUnits[i] == null)
                {
                    ColonyUnits.RemoveAt(i);
                }
            }
        }

        private void LevelUp()
        {
            // Spawn unit
            Vector2 randomPos;
            GameObject newUnitObj;

            do
            {
                float xPos = Random.Range(-spawnBounds.x / 2, spawnBounds.x / 2);
                float yPos = Random.Range(-spawnBounds.y / 2, spawnBounds.y / 2);
                randomPos = new Vector2(xPos, yPos);
            } while (Physics2D.OverlapCircle(randomPos, spawnCollisionRadius));

            newUnitObj = Instantiate(colonyUnitPrefab, randomPos, Quaternion.identity);
            ColonyUnits.Add(newUnitObj.GetComponent<ColonyUnitAI>());
            
            // The level-up sound plays at the storage object's position.
            AudioManager.PlayCue(levelUpCue, GameObject.FindGameObjectWithTag("Storage").transform.position);
        }
    }
}
