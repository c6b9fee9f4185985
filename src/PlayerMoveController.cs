/*
 * Moves the camera by keeping a target pose (PlayerWantPosition and PlayerWantRotation) that input
 * methods change and UpdatePlayerMoveController eases the transform towards on each update.
 * Movement, zoom and jumps change the target position and then clamp it to the terrain edges and
 * to a height range. The rotation methods change the target rotation and clamp only the pitch.
 * Init(Player) must run before Init(), because Init() reads the player's transform. Init() also
 * detaches Parent, which SetParent, RotateParent and FocusParent then use as a pivot.
 */
using UnityEngine;

public partial class PlayerMoveController : MonoBehaviour
{
    [SerializeField]
    public Transform Parent;

    [SerializeField]
    public float RotationSpeedY = 1;

    [SerializeField]
    public float RotationSpeedX = 1;

    [SerializeField]
    public float ZoomSpeed = 2;

    public float ZoomFactor;

    // The pose the camera eases towards each update.
    public Vector3 PlayerWantPosition;
    public Quaternion PlayerWantRotation;

    public Player Player { get; private set; }

    /// <summary>
    /// Shared helper for the jump methods; its ReInit only rewrites this controller's target
    /// position and clamps it.
    /// </summary>
    private PlayerJumpController playerJumpController = new PlayerJumpController();

    /// <summary>
    /// Copies the player's current pose into the target so the first update does not ease away from
    /// it; Player is null until Init(Player) has run.
    /// </summary>
    public void Init()
    {
        PlayerWantPosition = this.Player.transform.position;
        PlayerWantRotation = this.Player.transform.rotation;

        // Parent is moved to the scene root so later moves of the pivot do not depend on its
        // former hierarchy.
        Parent.SetParent(null);
    }

    public void Init(Player player)
    {
        this.Player = player;
    }
    
    public void MovePlayerXZ(Vector3 velocity, float factor)
    {
        // Delta time is capped at 0.07 s, so a 0.5 s frame moves the target no further than a 0.07
        // s frame would.
        PlayerWantPosition = PlayerWantPosition + velocity * Settings.MOVE_SPEED * factor * Mathf.Clamp(Time.deltaTime, 0, 0.07f);
        ClampPlayerWantPosition();
    }

    public void RotateY(float rotationY)
    {
        Vector3 lastRotation = PlayerWantRotation.eulerAngles;
        // Yaw builds up without wrapping; Quaternion.Euler accepts any angle.
        lastRotation.y += rotationY * RotationSpeedY * Mathf.Clamp(Time.deltaTime, 0, 0.07f) * Settings.MOUSE_SENSITIVITY_ROTATION;
        PlayerWantRotation = Quaternion.Euler(lastRotation);
    }

    public void RotateX(float rotationX)
    {
        Vector3 lastRotation = PlayerWantRotation.eulerAngles;
        // Pitch is clamped to [90 - border.y, 90 - border.x]; a border of (30, 80), for example,
        // allows 10 to 60 degrees.
        lastRotation.x = Mathf.Clamp(lastRotation.x - rotationX * RotationSpeedX * Mathf.Clamp(Time.deltaTime, 0, 0.07f), 90 - Settings.PLAYER_ROTATION_X_BORDER.y, 90 - Settings.PLAYER_ROTATION_X_BORDER.x);
        PlayerWantRotation = Quaternion.Euler(lastRotation);
    }

    public void UpdatePlayerMoveController()
    {
        // Lerp with t = deltaTime * 15 closes a quarter of the remaining gap per frame at 60 fps;
        // Lerp clamps t to 1, so at about 15 fps or lower it snaps to the target.
        transform.rotation = Quaternion.Lerp(transform.rotation, PlayerWantRotation, Time.deltaTime * 15);
        transform.position = Vector3.Lerp(transform.position, PlayerWantPosition, Time.deltaTime * 15);
        // Tree transparency is refreshed after every camera move, so it follows the new pose.
        MainManager.TerrainManager.TerrainTreeTransparentManager.SetUp(this.Player);
    }

    [SerializeField]
    public Vector2 ZoomBorderY = new Vector2(5f, 25f);
    public void Zoom(float direction)
    {
        // Zoom moves along the player's forward vector, so it also shifts x and z, which is why
        // the full clamp runs afterwards.
        Vector3 toZoom = this.Player.transform.forward;
        PlayerWantPosition += toZoom * ZoomSpeed * direction * 0.011f * Settings.MOUSE_SENSITIVITY_ZOOM;
        ClampPlayerWantPosition();
    }

    /// <summary>
    /// Edge margins: 10 + 0.5 keeps the target 10.5 units inside each edge; 10 + (-40) = -30 lets
    /// it go 30 units beyond each edge.
    /// </summary>
    float hillAddWithBorder = 0.5f;
    float hillAddWithOutBorder = -40;
    private void ClampPlayerWantPosition()
    {
        // Both x/z blocks are skipped when the debug flag is set; the height clamp below always
        // applies.
        if (DebugSettings.IS_PLAYER_OUT_TERRAINHILLBORDER == false &&
            TerrainMapManager.IS_HILL_BORDER == true)
        {
            if (PlayerWantPosition.x <= (10 + hillAddWithBorder)) { PlayerWantPosition.x = (10 + hillAddWithBorder); }
            if (PlayerWantPosition.x >= MainManager.TerrainManager.TerrainBlocksSize.x - (10 + hillAddWithBorder)) { PlayerWantPosition.x = MainManager.TerrainManager.TerrainBlocksSize.x - (10 + hillAddWithBorder); }
            if (PlayerWantPosition.z <= (10 + hillAddWithBorder)) { PlayerWantPosition.z = (10 + hillAddWithBorder); }
            if (PlayerWantPosition.z >= MainManager.TerrainManager.TerrainBlocksSize.z - (10 + hillAddWithBorder)) { PlayerWantPosition.z = MainManager.TerrainManager.TerrainBlocksSize.z - (10 + hillAddWithBorder); }
        }
        if (DebugSettings.IS_PLAYER_OUT_TERRAINHILLBORDER == false &&
            TerrainMapManager.IS_HILL_BORDER == false)
        {
            if (PlayerWantPosition.x <= (10 + hillAddWithOutBorder)) { PlayerWantPosition.x = (10 + hillAddWithOutBorder); }
            if (PlayerWantPosition.x >= MainManager.TerrainManager.TerrainBlocksSize.x - (10 + hillAddWithOutBorder)) { PlayerWantPosition.x = MainManager.TerrainManager.TerrainBlocksSize.x - (10 + hillAddWithOutBorder); }
            if (PlayerWantPosition.z <= (10 + hillAddWithOutBorder)) { PlayerWantPosition.z = (10 + hillAddWithOutBorder); }
            if (PlayerWantPosition.z >= MainManager.TerrainManager.TerrainBlocksSize.z - (10 + hillAddWithOutBorder)) { PlayerWantPosition.z = MainManager.TerrainManager.TerrainBlocksSize.z - (10 + hillAddWithOutBorder); }
        }
        if (PlayerWantPosition.y <= ZoomBorderY.x) { PlayerWantPosition.y = ZoomBorderY.x; }
        if (PlayerWantPosition.y >= ZoomBorderY.y) { PlayerWantPosition.y = ZoomBorderY.y; }
    }

    public void RotateParent(float speed)
    {
        // Orbiting needs the camera to be a child of Parent; if it is not, nothing changes.
        if (this.transform.parent == null)
        {
            return;
        }

        Vector3 rotation = Parent.rotation.eulerAngles;
        rotation.y += speed * Time.deltaTime;
        Parent.rotation = Quaternion.Euler(rotation);

        // The target pose is synced to the orbited transform; without this the next update would
        // ease the camera back to its old pose.
        PlayerWantPosition = this.transform.position;
        PlayerWantRotation = this.transform.rotation;
    }

    public void FocusParent()
    {
        // The camera turns instantly to face the pivot, and the target is synced so the easing
        // keeps that rotation.
        this.transform.rotation = Quaternion.LookRotation(Parent.position - transform.position, Vector3.up);

        PlayerWantRotation = this.transform.rotation;
    }

    public void SetParent(Vector3 position)
    {
        // With the camera detached, moving the pivot does not drag it along; re-attaching with the
        // default SetParent keeps its world pose, so only the pivot moves.
        this.transform.SetParent(null);
        Parent.position = position;
        this.transform.SetParent(Parent);
    }

    Vector3 camPos;
    Quaternion camRot;

    /// <summary>
    /// Stores the target pose, not the current transform, so LoadCam restores where the camera was
    /// heading.
    /// </summary>
    public void SaveCam()
    {
        camPos = PlayerWantPosition;
        camRot = PlayerWantRotation;
    }

    public void LoadCam()
    {
        PlayerWantPosition = camPos;
        PlayerWantRotation = camRot;
    }

    public class PlayerJumpController
    {
        public bool IsActive;
        public float Distance;

        public void ReInit(PlayerMoveController playerMoveController, Vector3 position, float distTotarget)
        {
            Vector3 toPlayerDir = playerMoveController.transform.forward;
            // The new target sits distTotarget back along the camera's forward vector; with the
            // point (50,0,50), forward (0,-0.6,0.8) and 14.5, it is (50, 8.7, 38.4).
            Vector3 newPosition = position - (toPlayerDir * distTotarget);

            Vector3 endP = newPosition;
            playerMoveController.PlayerWantPosition = endP;
            // The nested class can call the private clamp, so jump targets obey the same edge and
            // height limits.
            playerMoveController.ClampPlayerWantPosition();

            IsActive = true;
        }
    }

    public void JumpToPosition(Vector3 position)
    {
        playerJumpController.ReInit(this, position, 14.5f);
    }

    public void JumpToPosition(Vector3 position, Quaternion rotation)
    {
        playerJumpController.ReInit(this, position, 14.5f);
        // The rotation is set after ReInit, so the offset uses the old forward vector, not the new
        // rotation.
        PlayerWantRotation = rotation;
    }

    public void SetRotation(Quaternion rotation)
    {
        PlayerWantRotation = rotation;
    }

    public void JumpToPositionInstant(Vector3 position, Quaternion rotation)
    {
        PlayerWantPosition = position;
        PlayerWantRotation = rotation;
        // The transform is snapped first so ReInit reads the forward vector of the new rotation.
        transform.rotation = PlayerWantRotation;
        transform.position = PlayerWantPosition;

        playerJumpController.ReInit(this, position, 14.5f);

        // A second snap puts the transform on the offset target, so the camera does not ease
        // there.
        transform.rotation = PlayerWantRotation;
        transform.position = PlayerWantPosition;
    }
}
