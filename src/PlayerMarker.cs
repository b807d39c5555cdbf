/*
 * Shows a player who has left the main camera's view as a marker at the screen edge. Each frame
 * while a player is attached, a player camera follows that player at z -10 into the marker's
 * render texture. The marker's render object is placed at the player's viewport position, clamped
 * inside padding and mapped through the boundary camera. The marker is shown or hidden only when
 * the player crosses the viewport edge, and each crossing emits one event. When its player's
 * destroyed event arrives, it leaves an explosion at the last marker position and destroys itself.
 */
using Braridex;
using UnityEngine;

public class PlayerMarker : MonoBehaviour
{
    public GameObject PlayerToFollow;
    public Camera BoundarySystemCamera;
    public Camera PlayerCamera;
    public GameObject CameraRenderGameObject;
    public GameObject PlayerMarkerExplosion;
    public GameObject ArrowsGameObject;
    public int PlayerID = -1;
    public float HorizontalViewportPadding = 0.1f;
    public float VerticalViewportPadding = 0.2f;

    /// <summary>
    /// Remember which edge event was sent last, so each in or out event is emitted once per
    /// crossing. Both start false, so the first Update emits one event.
    /// </summary>
    private bool _inBoundsTriggered;
    private bool _outBoundsTriggered;
    private Vector3 _boundarySystemCameraClampedPosition;

    private void Update()
    {
        if (PlayerToFollow)
        {
            ClampPlayerMarkerPositionInsideViewport();
            TogglePlayerMarker();
        }
    }

    private void OnEnable()
    {
        Events.instance.AddListener<PlayerDestroyedEvent>(HandleOnPlayerDestroyed);
        HideMarker();
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<PlayerDestroyedEvent>(HandleOnPlayerDestroyed);
        HideMarker();
    }

    public void ShowMarker()
    {
        CameraRenderGameObject.GetComponent<MeshRenderer>().enabled = true;
        CameraRenderGameObject.GetComponentInChildren<SpriteRenderer>().enabled = true;
        ArrowsGameObject.GetComponent<SpriteRenderer>().enabled = true;
    }

    public void HideMarker()
    {
        CameraRenderGameObject.GetComponent<MeshRenderer>().enabled = false;
        CameraRenderGameObject.GetComponentInChildren<SpriteRenderer>().enabled = false;
        ArrowsGameObject.GetComponent<SpriteRenderer>().enabled = false;
    }

    /// <summary>
    /// Called once after instantiation. Update does nothing until PlayerToFollow is set here.
    /// </summary>
    public void InitPlayerMarker(GameObject playerGameObject, int playerID, RenderTexture renderTexture)
    {
        PlayerToFollow = playerGameObject;
        PlayerCamera.targetTexture = renderTexture;
        CameraRenderGameObject.GetComponent<Renderer>().material.mainTexture = renderTexture;
        
        foreach (SpriteRenderer spriteRenderer in CameraRenderGameObject.GetComponentsInChildren<SpriteRenderer>())
        {
            // Tints every child sprite with the faction color of the followed ship.
            spriteRenderer.color = playerGameObject.GetComponent<ShipBehaviour>().FactionScriptableObject.Color;
        }
        
        transform.position = PlayerToFollow.transform.position;
        PlayerID = playerID;
    }

    private void ClampPlayerMarkerPositionInsideViewport()
    {
        PlayerCamera.transform.position = new Vector3(PlayerToFollow.transform.position.x, 
                                                      PlayerToFollow.transform.position.y, 
                                                      -10);
        
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(PlayerToFollow.transform.position);
        // Example with default padding: a player at viewport (1.3, 0.5) clamps to (0.9, 0.5),
        // which keeps the marker 10% from the right edge.
        _boundarySystemCameraClampedPosition = BoundarySystemCamera.ViewportToWorldPoint(new Vector3(
            Mathf.Clamp(viewportPosition.x, 
                        HorizontalViewportPadding,  1f - HorizontalViewportPadding),
            Mathf.Clamp(viewportPosition.y, 
                        VerticalViewportPadding, 
                        1f - VerticalViewportPadding),
            Mathf.Clamp(viewportPosition.z, 0f, 1f)));
        
        CameraRenderGameObject.transform.position = _boundarySystemCameraClampedPosition;
    }

    private void TogglePlayerMarker()
    {
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(PlayerToFollow.transform.position);
        // The bounds test uses the full 0 to 1 viewport, not the padded one, so the marker appears
        // as soon as the player leaves the screen.
        bool isInside = viewportPosition.x >= 0f && viewportPosition.x <= 1f
           && viewportPosition.y >= 0f && viewportPosition.y <= 1f;

        if (!isInside)
        {
            if (_outBoundsTriggered)
            {
                return;
            }

            ShowMarker();            
            if(!_outBoundsTriggered) Events.instance.Emit(new PlayerOutsideOfBoundsEvent(gameObject));
            _outBoundsTriggered = true;
            _inBoundsTriggered = false;
        }
        else
        {
            if (_inBoundsTriggered)
            {
                return;
            }

            HideMarker();
            if(!_inBoundsTriggered) Events.instance.Emit(new PlayerInsideOfBoundsEvent(gameObject));
            _inBoundsTriggered = true;
            _outBoundsTriggered = false;
        }
    }

    private void HandleOnPlayerDestroyed(PlayerDestroyedEvent e)
    {
        if (e.PlayerID == PlayerID)
        {
            // Spawns at the stored clamped position, so the explosion appears where the marker was
            // last drawn.
            GameObject explosionVfx = Instantiate(PlayerMarkerExplosion, _boundarySystemCameraClampedPosition, 
                                                  Quaternion.identity) as GameObject;
            
            explosionVfx.transform.SetLayersRecursively(LayerMask.NameToLayer("PlayerMarkerExplosions"));
            Destroy(gameObject);
        }
    }

}
