/*
 * Turns mouse and keyboard input into world actions each frame: left click toggles selection on an
 * Interactable under the cursor, keys 1 to 5 spawn one of five building prefabs at the cursor,
 * right click asks a blueprint under the cursor to remove itself, and Escape quits. Placed
 * buildings are registered with the ColonyManager found through the GameManager tag in Start, so
 * placement depends on Start having run and on that lookup succeeding.
 */
using UnityEngine;

namespace StrongerTogether {
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] private GameObject selectionPrefab;
        [SerializeField] private AudioCue buildingPlacedCue;

        [Space]
        [SerializeField] private GameObject axeCrafterPrefab;
        [SerializeField] private GameObject pickaxeCrafterPrefab;
        [SerializeField] private GameObject swordCrafterPrefab;
        [SerializeField] private GameObject speedboostPrefab;
        [SerializeField] private GameObject victoryRockPrefab;

        private ColonyManager gameManager;

        private void Start()
        {
            // Looked up once by tag, and PlaceBlueprint relies on the result, so the scene needs a
            // GameManager-tagged object carrying a ColonyManager.
            gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ColonyManager>();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }

            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                Select();
            }

            // The else-if chain means only the first of keys 1 to 5 pressed in the same frame
            // places a building, while the mouse checks above and below run independently of it.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                PlaceBlueprint(axeCrafterPrefab);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                PlaceBlueprint(pickaxeCrafterPrefab);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                PlaceBlueprint(swordCrafterPrefab);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                PlaceBlueprint(speedboostPrefab);
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                PlaceBlueprint(victoryRockPrefab);
            }

            if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                Vector3 mousePos2D = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mousePos2D.z = 0;

                // OverlapPoint returns a single collider, so only that collider is checked for a
                // BlueprintController.
                Collider2D colliderHit = Physics2D.OverlapPoint(mousePos2D);
                if (colliderHit != null && colliderHit.TryGetComponent(out BlueprintController blueprint))
                {
                    blueprint.AttemptDestroySelf();
                }
            }
        }

        private void Select()
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D colliderHit = Physics2D.OverlapPoint(mousePos);

            if (colliderHit != null && colliderHit.TryGetComponent(out Interactable interactable))
            {
                // Clicking an object that is already selected deselects it, so repeated clicks on
                // the same object toggle its selection.
                if (interactable.IsSelected)
                {
                    interactable.Deselect();
                }
                else
                {
                    interactable.Select(selectionPrefab);
                }
            }
        }

        private void PlaceBlueprint(GameObject prefab)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Zeroing z puts the new building on the z = 0 plane rather than at the camera's
            // depth.
            mousePos.z = 0;

            // Any collider within 0.1 units of the cursor blocks placement, so nothing is spawned,
            // registered or played.
            if (Physics2D.OverlapCircle(mousePos, 0.1f))
            {
                return; // can't place anything on top of each other
            }

            GameObject buildingObj = Instantiate(prefab, mousePos, Quaternion.identity);
            // The new building's Interactable is registered with the colony manager. If the prefab
            // lacks one, GetComponent yields null and that null is passed on.
            gameManager.AddInteractable(buildingObj.GetComponent<Interactable>());

            // The cue plays at this controller's position, not at the placed building.
            AudioManager.PlayCue(buildingPlacedCue, transform.position);
        }
    }
}
