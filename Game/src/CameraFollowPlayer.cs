/*
 * Each LateUpdate, moves the camera toward a point yPosAdjust above the player, or above the last
 * cake landed on, at x 0 and the camera's own z. It also eases the field of view toward a target
 * set by the zoom flag. Clearing the static follow flag stops tracking, but zoom keeps updating.
 * Start snaps to the player unless the game is in Menu status.
 */
using UnityEngine;

public class CameraFollowPlayer : MonoBehaviour {

    /// <summary>
    /// Static, so any code can pause tracking for every camera using this component.
    /// </summary>
    public static bool follow = true;

    public GameObject playerObj;
    public PlayerJump playerJmp;

    /// <summary>
    /// Overwritten on each tracking frame: RocketSpeed during a super jump, 1.5 otherwise.
    /// </summary>
    public float speed = 0.5f;
    public float RocketSpeed = 0.5f;
    public float yPosAdjust = 1f;

    float targetFieldOfView;

    Camera camera;

    [SerializeField]
    float zoomIn = 3f;
    [SerializeField]
    float zoomOut = 4.2f;
    [SerializeField]
    float zoomSpeed = 50;
    [SerializeField]
    bool zoom = true;

    // Use this for initialization
    void Start()
    {
        camera = GetComponent<Camera>();

        playerObj = GameObject.FindGameObjectWithTag("Player");

        // In Menu status the camera is not snapped and playerJmp stays unset.
        if(!TinyRoar.Framework.Singleton<TinyRoar.Framework.Events>.Instance.GameplayStatus.Equals(GameplayStatus.Menu))
        {
            playerJmp = playerObj.GetComponent<PlayerJump>();

            Vector3 camPos = playerObj.transform.position;
            camPos.x = 0;
            camPos.y = camPos.y + yPosAdjust;
            camPos.z = transform.position.z;

            transform.position = camPos;
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        SetFieldOfView();
        ChangeFieldOfView();

        if (!follow)
        {
            return;
        }

        // During a super jump the camera follows the player; otherwise it follows the last landed
        // cake, or the player if there is none.
        Vector3 targetPosition = playerObj.transform.position;

        if (PlayerJump.superJumping)
        {
            targetPosition.y = targetPosition.y + yPosAdjust;

            speed = RocketSpeed;
        }
        else
        {
            if (PlayerJump.lastCakePieceJumpedOn)
            {
                targetPosition.y = PlayerJump.lastCakePieceJumpedOn.transform.position.y + yPosAdjust;
                speed = 1.5f;
            }
            else
            {
                targetPosition.y = targetPosition.y + yPosAdjust;

                speed = 1.5f;
            }
        }

        // X is pinned to 0, so only height and zoom change while following.
        targetPosition.z = transform.position.z;
        targetPosition.x = 0;

        // Moves at most speed × deltaTime per frame without overshooting; at 1.5 and 60 fps that
        // is 0.025 units.
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, Time.deltaTime * speed);
    }

    /// <summary>
    /// The target field of view is the vertical angle spanning width / aspect units against the 9
    /// in the formula. For example, 3 / 0.5625 = 5.33 gives 2 × atan(0.296) ≈ 33°.
    /// </summary>
    void SetFieldOfView()
    {

        var currentWidth = zoom ? zoomIn : zoomOut;

        float screenRatio = currentWidth / camera.aspect;

        targetFieldOfView = 2.0f * Mathf.Atan(screenRatio * 0.5f / 9) * Mathf.Rad2Deg;

    }

    void ChangeFieldOfView()
    {
        // Stops once close enough, so the field of view is not rewritten every frame.
        if (Mathf.Approximately(camera.fieldOfView, targetFieldOfView)) return;

        camera.fieldOfView = Mathf.MoveTowards(camera.fieldOfView, targetFieldOfView, zoomSpeed * Time.deltaTime);
    }

    public void ZoomIn(bool state)
    {
        zoom = state;
    }

    /// <summary>
    /// Unlike Start, keeps the player's x; the next tracking frame moves x back toward 0.
    /// </summary>
    public void ResetCameraPosition()
    {
        Vector3 camPos = playerObj.transform.position;

        camPos.y = camPos.y + yPosAdjust;
        camPos.z = transform.position.z;

        transform.position = camPos;
    }

    public void RestartScene()
    {
        GameManager.instance.ResetGame(false);
    }
}
