/*
 * Runs an enemy that flees from any worker within checkRadius and otherwise wanders between random
 * nearby points inside a 40 by 30 area. As an interactable, only units holding the sword tool can
 * work on it. Each hit starts a short red flash, and completion adds the drop item to storage and
 * destroys the enemy.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

namespace StrongerTogether
{
    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(Movement))]
    public class EnemyAI : Interactable
    {
        [SerializeField] 
        private float checkRadius = 1.5f;
        [SerializeField] 
        private float patrolRadius = 2f;
        [SerializeField, Space] 
        private ItemStack dropItem;
        [SerializeField] 
        private ToolItem swordTool;
        
        /// <summary>
        /// The area is centred on the origin, so patrol points stay within x -20..20 and y -15..15.
        /// </summary>
        private readonly Vector2 PATROL_BOUNDS = new Vector2(40, 30);
        private const float RAND_POINT_DISTANCE = 0.3f;
        private const float FLASH_RED_TIME = 0.15f;

        private SpriteRenderer spriteRenderer;
        private Movement movement;
        
        private ColonyUnitAI targetUnit;
        private Vector2 patrolPos;
        
        private void Awake()
        {
            movement = GetComponent<Movement>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            // The first patrol point is chosen around the enemy's spawn position.
            patrolPos = GetRandomPos(patrolRadius);

            OnComplete += (_) =>
            {
                GameObject.FindGameObjectWithTag("Storage").GetComponent<Storage>().AddItem(dropItem.item, dropItem.count);
                Destroy(gameObject);
            };
            
            OnInteract += () =>
            {
                // The coroutine is started by its name, so renaming FlashRed would stop the flash
                // without any compile error.
                StartCoroutine("FlashRed");
            };
        }

        private void Update()
        {
            // Determine target
            targetUnit = GetColonyUnitInRadius();

            // Move away from target
            if (targetUnit != null)
            {
                // The overlap test counts any collider touching the circle, while this compares
                // centres. When a unit is found but its centre is farther away, Move is not
                // called, and the body keeps its earlier velocity.
                if (Vector2.Distance(transform.position, targetUnit.transform.position) < checkRadius)
                {
                    // This gives the unit vector pointing from the worker to the enemy, so the
                    // enemy moves directly away.
                    movement.Move((transform.position - targetUnit.transform.position).normalized);
                }
            }
            else
            {
                // Reached position
                if(Vector2.Distance(transform.position, patrolPos) <= RAND_POINT_DISTANCE)
                {
                    // A new point is chosen once the enemy is within 0.3 units of the current one.
                    patrolPos = GetRandomPos(patrolRadius);
                }
                
                movement.Move((patrolPos - (Vector2)transform.position).normalized);
            }
        }

        public override bool CanInteract(ColonyUnitAI aiUnit)
        {
            // This compares against the assigned sword asset by reference, so a unit with an empty
            // hand fails the check unless swordTool is unassigned.
            return aiUnit.GetComponent<Equipment>().EquippedTool == swordTool;
        }
        
        private ColonyUnitAI GetColonyUnitInRadius()
        {
            // Every collider in range is checked, the enemy's own among them, and the first that
            // belongs to a worker is the target.
            foreach (Collider2D col in Physics2D.OverlapCircleAll(transform.position, checkRadius))
            {
                if (col.TryGetComponent(out ColonyUnitAI aiUnit)) return aiUnit;
            }
            return null;
        }

        private Vector2 GetRandomPos(float distance)
        {
            // Min and max makes sure it doesn't go out of the viewport (which no one playing would appreciate)
            float xPos = Random.Range(transform.position.x - distance / 2, transform.position.x + distance / 2);
            // Each axis ranges over plus or minus distance/2, so the default patrolRadius of 2
            // keeps points within 1 unit of the enemy.
            float yPos = Random.Range(transform.position.y - distance / 2, transform.position.y + distance / 2);
            
            // An enemy at x 19.8 draws from 18.8..20.8, and any result above 20 is cut to 20.
            xPos = Mathf.Clamp(xPos, -PATROL_BOUNDS.x / 2, PATROL_BOUNDS.x / 2);
            yPos = Mathf.Clamp(yPos, -PATROL_BOUNDS.y / 2, PATROL_BOUNDS.y / 2);

            return new Vector2(xPos, yPos);
        }

        private IEnumerator FlashRed()
        {
            spriteRenderer.color = Color.red;
            yield return new WaitForSeconds(FLASH_RED_TIME);
            spriteRenderer.color = Color.white;
            // The final yield only delays the coroutine's end by one frame.
            yield return null;
        }
    }
}
