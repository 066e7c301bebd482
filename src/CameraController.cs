/*
 * Pans an orthographic camera by right-mouse drag and zooms it with the scroll wheel. Update
 * records where a drag started and turns the drag into a target position. LateUpdate then eases
 * the camera toward that target and clamps it inside a rectangle of size bounds centred on the
 * world origin, keeping its starting depth.
 */
using UnityEngine;

namespace StrongerTogether
{
    public class CameraController : MonoBehaviour
    {
        [SerializeField]
        private float panSpeed = 2;
        [SerializeField] 
        private float smoothDamp = 0.2f;
        [SerializeField]
        private float zoomSpeed = 1f;
        [SerializeField]
        private float minZoom = 3.5f;
        [SerializeField] 
        private float maxZoom = 7.5f;
        [SerializeField]
        private Vector2 bounds;

        private Camera mainCam;
        private bool isDragging;
        private Vector2 initDragPos;
        private Vector2 initCamPos;
        private Vector2 currentDragPos;
        private float zOffset;
        private Vector3 currentVelocity;
        private Vector2 targetPos;

        private void Awake()
        {
            // The camera's depth is kept so that the 2D target, whose z is 0, never moves the
            // camera onto the plane of the sprites.
            zOffset = transform.position.z;
        }

        private void Start()
        {
            mainCam = Camera.main;
        }

        private void Update()
        {
            if(Input.GetKeyDown(KeyCode.Mouse1)) 
            {
                isDragging = true;
                // The cursor's world point and the camera position are both saved at drag start,
                // so the pan is measured from where the drag began rather than accumulating frame
                // by frame.
                initDragPos = mainCam.ScreenToWorldPoint(Input.mousePosition);
                initCamPos = gameObject.transform.position;
            }
            else if (Input.GetKeyUp(KeyCode.Mouse1))
            {
                isDragging = false;
            }
            
            currentDragPos = mainCam.ScreenToWorldPoint(Input.mousePosition);

            if (isDragging) 
            {
                Vector2 difference = initDragPos  - currentDragPos;
                // Moving the mouse right gives a negative x difference, so the target moves left
                // and the world follows the cursor. With panSpeed 2, each world unit of drag moves
                // the target two units.
                targetPos = initCamPos + difference * panSpeed;
            }
            
            // Scrolling up gives a positive axis value, which lowers orthographicSize and zooms
            // in. The result is held between minZoom and maxZoom, 3.5 to 7.5 by default.
            mainCam.orthographicSize = Mathf.Clamp(mainCam.orthographicSize - Input.GetAxisRaw("Mouse ScrollWheel") * zoomSpeed, minZoom, maxZoom);
        }

        private void LateUpdate()
        {
            // Camera Movement
            Vector3 currentPos = transform.position;
            Vector3 targetCamPos = (Vector3)targetPos + new Vector3(0, 0, zOffset);
            transform.position = Vector3.SmoothDamp(currentPos, targetCamPos, ref currentVelocity, smoothDamp);
            
            // Viewport Clamp
            float xBoundsPos = Mathf.Clamp(transform.position.x, -bounds.x / 2, bounds.x / 2);
            // Only the camera's position is clamped; targetPos keeps its unclamped value. With
            // bounds (20, 10), x stays within -10..10 and y within -5..5.
            float yBoundsPos = Mathf.Clamp(transform.position.y, -bounds.y / 2, bounds.y / 2);
            transform.position = new Vector3(xBoundsPos, yBoundsPos, zOffset);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawWireCube(transform.position, bounds);
        }
    }
}
