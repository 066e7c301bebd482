/*
 * Scatters resource prefabs inside a rectangle centred on this object at Start and replaces
 * destroyed ones later. Each SpawnData gives a prefab, a count and a clearance radius. A placement
 * succeeds only where no collider overlaps that radius. Spawned ResourceControllers get a
 * reference back to this spawner, so their ResourceDestroyed call starts a replacement coroutine.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace StrongerTogether {
    [Serializable]
    public struct SpawnData {
        public GameObject prefab;
        public int count;
        public float collisionCheckRadius;
    }
    public class ResourceSpawner : MonoBehaviour
    {
        /// <summary>
        /// Full width and height of the spawn rectangle, split in half on either side of the
        /// transform; for example (20, 10) at the origin gives x in [-10, 10] and y in [-5, 5].
        /// </summary>
        [SerializeField] private Vector2 spawnBounds;
        [SerializeField] private float spawnDelay = 10f;
        [SerializeField] private List<SpawnData> resources;

        private void Start()
        {
            InitialSpawn();
        }

        public void ResourceDestroyed(Vector2 position)
        {
            StartCoroutine(ReplaceResource(position));
        }

        private IEnumerator ReplaceResource(Vector2 position)
        {
            SpawnData chosenResource;
            // Each retry waits spawnDelay seconds and then picks a random entry for the same spot
            // where the old resource stood. The loop repeats until the chosen prefab's radius is
            // clear, so the replacement type can differ from the destroyed one.
            do
            {
                yield return new WaitForSeconds(spawnDelay);
                int randomIndex = Random.Range(0, resources.Count);
                chosenResource = resources[randomIndex];
            }
            while(!AttemptPlace(position, chosenResource.collisionCheckRadius, chosenResource.prefab));

            yield return null;
        }
        private void InitialSpawn()
        {
            foreach (var resource in resources)
            {
                // Each attempt tries one random position, and a blocked spot is skipped without a
                // retry, so fewer than count objects may appear.
                for(int i = 0; i < resource.count; i++)
                {
                    Vector2 randomPos = GetRandomPositionInBounds();
                    AttemptPlace(randomPos, resource.collisionCheckRadius, resource.prefab);
                }
            }
        }

        private Vector3 GetRandomPositionInBounds()
        {
            float baseX = transform.position.x;
            float baseY = transform.position.y;

            float halfXSize = spawnBounds.x / 2;
            float halfYSize = spawnBounds.y / 2;

            float randomX = Random.Range(baseX - halfXSize, baseX + halfXSize);
            float randomY = Random.Range(baseY - halfYSize, baseY + halfYSize);

            return new Vector2(randomX, randomY);
        }

        private bool AttemptPlace(Vector2 position, float checkRadius, GameObject prefab)
        {
            if (!Physics2D.OverlapCircle(position, checkRadius))
            {
                // Spawned objects are parented to the spawner, so they move with it in the
                // hierarchy.
                GameObject spawnedObject = Instantiate(prefab, position, Quaternion.identity, transform);
                if (spawnedObject.TryGetComponent(out ResourceController resource))
                {
                    resource.parentSpawner = this;
                }
                return true;
            }
            return false;
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawWireCube(transform.position, spawnBounds);
        }
    }
}
