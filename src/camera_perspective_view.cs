/*
 * Moves a perspective camera between discrete zoom depths and pans it after the player. Start
 * reads the Ground and Up children, builds one depth offset per zoom level and records the
 * camera's first position. Update turns wheel or button input into a target level, and
 * PutCameraToCurrentPosition eases depth and pan toward it each frame. Panning is clamped around
 * the first position to a range that shrinks as the level rises. OnDrawGizmos previews the levels
 * and the ground area in the editor.
 */
using UnityEngine;

public class camera_perspective_view : MonoBehaviour {
    /// <summary>
    /// Both are easing rates multiplied by Time.deltaTime inside Lerp, so each frame covers that
    /// fraction of the remaining distance rather than a fixed speed.
    /// </summary>
    public static readonly float SPEED_OZ = 2.8f;
    public static readonly float SPEED_OXY = 4f;
    /// <summary>
    /// Accumulated wheel movement needed for one zoom step; a button press passes ±1 and steps at
    /// once.
    /// </summary>
    public static readonly float MOUSE_SCROLL_PARAM = 0.2f;

    public enum ZoomDirection { zoomIn, zoomOut }
    //---------------------------------
    [SerializeField]
    public int zoomSteps = 4;

    [SerializeField]
    public int zoomCurrent = 2;

    public bool pauseMove;

    /// <summary>
    /// Per-level z offsets added to the evenly spaced depths; must hold at least zoomSteps - 1
    /// entries.
    /// </summary>
    public float[] pointSteps;

    //---------------------------------
    float m_nexZoomCurrent = 2f;
    /// <summary>
    /// Smoothed zoom level that eases toward m_nexZoomCurrent and sets the pan range.
    /// </summary>
    float m_zoomCurrent = 2f;

    Vector3 m_cameraFirstPosition;
    /// <summary>
    /// Last known guy position, used to keep following once the guy's object is gone.
    /// </summary>
    Vector3 m_backupGuyPosition = Vector3.zero;
    Vector3 m_groundScale;
    Vector3 m_lastMoveScale = Vector3.zero;

    Transform m_cameraMain;
    Transform m_ground;
    Transform m_up;
    Transform m_guy;
    
    //---------------------------------
    Vector3[] m_posPoints;
    Vector3 m_position;

    ZoomDirection m_zoomDirecton = ZoomDirection.zoomOut;

    float m_mouseScrollUp;
    float m_mouseScrollDown;
    int m_buttDirection;

    /// <summary>
    /// True while the depth offset is still more than 0.01 from the target level's point.
    /// </summary>
    public bool ZoomMove {
        get {
            return (m_posPoints[(int)m_nexZoomCurrent - 1] - m_position).magnitude > 0.01f ? true : false;
        }
    }

    public ZoomDirection NextZoomDirection {
        get { return m_zoomDirecton; }
    }

    public void ZoomIn() {
        // Button requests are stored and consumed by the next unpaused Update, which treats them
        // as a full ±1 wheel move.
        m_buttDirection = 1;
    }

    public void ZoomOut() {
        m_buttDirection = -1;
    }

    /// <summary>
    /// Looks the children up by name on every call, so it works before Start; during play the
    /// camera marker stays at the position recorded in Start.
    /// </summary>
    public void OnDrawGizmos() {
        Transform trGround = transform.FindChild("Ground");
        Transform trUp = transform.FindChild("Up");

        Vector3 v;
        Vector3 v1;
        Vector3 ground = trGround.position;
        Vector3 gScale = trGround.lossyScale;
        Vector3 up = trUp.position;


        float accr = Mathf.Abs(ground.z - up.z) / zoomSteps;

        Gizmos.color = Color.white;
        Gizmos.DrawLine(ground, up);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(ground, 0.25f);
        Gizmos.DrawSphere(up, 0.25f);

        // Current camera
        Transform trCamera = GameObject.FindWithTag("MainCamera").transform;
        Vector3 cameraCurrentCamera = m_cameraMain == null ? trCamera.position : m_cameraFirstPosition;

        Gizmos.color = Color.white;
        Gizmos.DrawLine(cameraCurrentCamera, up - ground + cameraCurrentCamera);
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(cameraCurrentCamera, 0.25f);
        Gizmos.DrawSphere(up - ground + cameraCurrentCamera, 0.25f);

        v1 = cameraCurrentCamera;
        ///-------------------------------------------------------
        int step = 0;
        for (float i = 1f; i < zoomSteps; i++) {
            v = ground + Vector3.back * (i * accr) + new Vector3(0f, 0f, pointSteps[step]);
            v1 = cameraCurrentCamera + Vector3.back * (i * accr) + new Vector3(0f, 0f, pointSteps[step]);
            Gizmos.DrawSphere(v, 1.55f);
            Gizmos.DrawSphere(v1, 1.55f);
            step++;
        }

        // The translucent cube marks the current level along ground-to-up at zoomCurrent /
        // zoomSteps, shrinking from twice the ground scale toward nothing at Up.
        float t = (float)zoomCurrent / zoomSteps;
        Color c = Color.yellow;
        c.a = 0.35f;
        Gizmos.color = c;
        Gizmos.DrawCube(Vector3.Lerp(ground, up, t) + new Vector3(0f, 0f, pointSteps[zoomCurrent - 1]),
                            Vector3.Lerp(new Vector3(2f * gScale.x, 2f * gScale.y, 0.15f), Vector3.zero, t));
        

        ///-------------------Field----------------------
        Gizmos.color = Color.green;
        Gizmos.DrawLine(new Vector3(-1f * gScale.x + ground.x, 1f * gScale.y + ground.y, ground.z),
                new Vector3(1f * gScale.x + ground.x, 1f * gScale.y + ground.y, ground.z));
        Gizmos.DrawLine(new Vector3(1f * gScale.x + ground.x, 1f * gScale.y + ground.y, ground.z),
                new Vector3(1f * gScale.x + ground.x, -1f * gScale.y + ground.y, ground.z));
        Gizmos.DrawLine(new Vector3(1f * gScale.x + ground.x, -1f * gScale.y + ground.y, ground.z),
                new Vector3(-1f * gScale.x + ground.x, -1f * gScale.y + ground.y, ground.z));
        Gizmos.DrawLine(new Vector3(-1f * gScale.x + ground.x, -1f * gScale.y + ground.y, ground.z),
                new Vector3(-1f * gScale.x + ground.x, 1f * gScale.y + ground.y, ground.z));

        

        Gizmos.DrawLine(new Vector3(-1f * gScale.x + ground.x, 1f * gScale.y + ground.y, ground.z),
                up);
        Gizmos.DrawLine(new Vector3(1f * gScale.x + ground.x, 1f * gScale.y + ground.y, ground.z),
                up);
        Gizmos.DrawLine(new Vector3(1f * gScale.x + ground.x, -1f * gScale.y + ground.y, ground.z),
                up);
        Gizmos.DrawLine(new Vector3(-1f * gScale.x + ground.x, -1f * gScale.y + ground.y, ground.z),
                up);

    }

    //---------------------------------
    public void Start() {
        m_ground = transform.FindChild("Ground");
        m_up = transform.FindChild("Up");
        m_cameraMain = GameObject.FindWithTag("MainCamera").transform;
        m_guy = GameObject.FindWithTag(Tags.guy).transform;

        m_cameraFirstPosition = m_cameraMain.position;
        m_groundScale = m_ground.lossyScale;
        m_zoomCurrent = zoomCurrent;
        m_nexZoomCurrent = m_zoomCurrent;
		
        // The initial direction follows the starting level: zoomIn above level 1, zoomOut at level
        // 1.
        m_zoomDirecton = zoomCurrent > 1 ? ZoomDirection.zoomIn : ZoomDirection.zoomOut;


        ///-------------------------------------------------------
        float accr = Mathf.Abs(m_ground.position.z - m_up.position.z) / zoomSteps;

        // Only the first zoomSteps - 1 entries are filled, and the level clamp in Update keeps
        // every read within those.
        m_posPoints = new Vector3[zoomSteps];

        int p = 0;
        for (float i = 1f; i < zoomSteps; i++) {
            m_posPoints[p] = Vector3.back * (i * accr) + new Vector3(0f, 0f, pointSteps[p]);
            p++;
        }

        m_mouseScrollUp = 0f;
        m_mouseScrollDown = 0f;
        ///-------------------------------------------------------
        m_lastMoveScale = m_cameraMain.position - m_cameraFirstPosition;
        m_lastMoveScale.z = 0f;
        m_lastMoveScale = m_lastMoveScale * (1f - (float)zoomCurrent / zoomSteps);
    }

    //---------------------------------
    public void Update() {
        if (!pauseMove) {
            float d = Input.GetAxis("Mouse ScrollWheel");
            //-----------------------
            Debug.DrawRay(Vector3.zero, Vector3.up * 10f * m_buttDirection, Color.yellow);
            // Scroll down or the zoom-out button steps the camera back, after which the next
            // direction is zoomIn; button input replaces the wheel value and is consumed in one frame.
            if (d < 0f || m_buttDirection < 0) {
                d = m_buttDirection != 0 ? m_buttDirection : d;
                //---------------------------
                m_buttDirection = 0;
                // Wheel values accumulate across frames and reset only when a step fires: two
                // frames of -0.15 reach -0.3 and raise the level by one.
                if ((m_mouseScrollUp += d) < -MOUSE_SCROLL_PARAM) {
                    m_mouseScrollUp = 0f;
                    m_mouseScrollDown = 0f;
                    m_zoomDirecton = ZoomDirection.zoomIn;
                    m_nexZoomCurrent++;
                }
            } else if (d > 0f || m_buttDirection > 0) {
                d = m_buttDirection != 0 ? m_buttDirection : d;
                //---------------------------
                m_buttDirection = 0;
                if ((m_mouseScrollDown += d) > MOUSE_SCROLL_PARAM) {
                    m_mouseScrollUp = 0f;
                    m_mouseScrollDown = 0f;
                    m_zoomDirecton = ZoomDirection.zoomOut;
                    m_nexZoomCurrent--;
                }
            }

            // Clamps to levels 1 through zoomSteps - 1, e.g. 1 to 3 for 4 steps, so the
            // m_posPoints index stays in range.
            if (m_nexZoomCurrent < 1f)
                m_nexZoomCurrent = 1f;
            if (m_nexZoomCurrent > zoomSteps - 1)
                m_nexZoomCurrent = zoomSteps - 1;

            // zoomCurrent is overwritten with the integer target on every unpaused frame.
            zoomCurrent = (int)m_nexZoomCurrent;

            PutCameraToCurrentPosition();
        }

        // Recorded even while paused, so panning targets the guy's latest position if the object
        // is destroyed.
        if (m_guy != null)
            m_backupGuyPosition = m_guy.position;
            
    }

    //---------------------------------
    void PutCameraToCurrentPosition() {
        ///-------------------------------------------------------
        m_position = Vector3.Lerp(m_position, m_posPoints[(int)m_nexZoomCurrent - 1], Time.deltaTime * SPEED_OZ);
        m_position.x = m_position.y = 0f;

        // t is the smoothed level over zoomSteps: level 2 of 4 gives 0.5.
        float t = (m_zoomCurrent = Mathf.Lerp(m_zoomCurrent, m_nexZoomCurrent, Time.deltaTime * SPEED_OZ)) / zoomSteps;

        Vector3 guyPos = m_guy != null ? m_guy.position : m_backupGuyPosition;
        guyPos.z = 0f;

        // Keeps only the first z; x and y come from t1 and the depth change from m_position.
        Vector3 cameraFirstPosition = m_cameraFirstPosition;
        cameraFirstPosition.x = cameraFirstPosition.y = 0f;
        ///-------------------------------------------------------
        Vector3 t1 = m_cameraMain.position;
        t1.z = 0f;

        // The pan limit shrinks as t rises: a ground scale of (10, 6) at t 0.5 allows ±5 in x and
        // ±3 in y around the first position.
        Vector3 moveScale = Vector3.Lerp(new Vector3(m_groundScale.x, m_groundScale.y, 0f),
                                        Vector3.zero, t);

        Vector3 lsMv = m_cameraMain.position - m_cameraFirstPosition;
        lsMv.z = 0f;
        lsMv *= (1 - t);

        // Eases toward the guy in x and y and then clamps, so the camera lags behind and stops at
        // the edge of the allowed range.
        t1 = Vector3.Lerp(t1, guyPos, Time.deltaTime * SPEED_OXY);
        t1.x = Mathf.Clamp(t1.x, -moveScale.x + m_cameraFirstPosition.x, moveScale.x + m_cameraFirstPosition.x);
        t1.y = Mathf.Clamp(t1.y, -moveScale.y + m_cameraFirstPosition.y, moveScale.y + m_cameraFirstPosition.y);

        /// Put camera to new position
        m_cameraMain.position = cameraFirstPosition + t1 + m_position;


        m_lastMoveScale = lsMv;
    }
}
