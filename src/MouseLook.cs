/*
 * Turns look input into first-person rotation. While the cursor is locked, each frame adds
 * combined mouse and joystick deltas to two stored target rotations, yawing the character and
 * pitching this transform locally, with pitch optionally clamped. SetCursorLock switches the
 * system cursor and raises OnCursorLock or OnCursorRelease. Start locks the cursor, OnDestroy
 * releases it, and other components call SetCursorLock to free it.
 */
using UnityEngine;
using System;

[Serializable]
public class MouseLook : MonoBehaviour
{
    [SerializeField] private Transform character;
    private Quaternion m_CharacterTargetRot;
    private Quaternion m_CameraTargetRot;
    [SerializeField] private float XSensitivity = 2f;
    [SerializeField] private float YSensitivity = 2f;
    /// <summary>
    /// Read once in Start from the saved float, truncated to int, and multiplied into pitch, so its
    /// sign decides the vertical look direction.
    /// </summary>
    private int invertMouseDirection;
    [SerializeField] private bool clampVerticalRotation = true;
    [SerializeField] private float MinimumX = -90F;
    [SerializeField] private float MaximumX = 90F;
    private bool m_cursorIsLocked = true;

    public delegate void EventHandler();
    public event EventHandler OnCursorRelease;
    public event EventHandler OnCursorLock;


    void Start()
    {
        m_CharacterTargetRot = character.rotation;
        m_CameraTargetRot = transform.localRotation;
        SetCursorLock(true);
        invertMouseDirection = (int)PlayerPrefs.GetFloat(SaveSystem.PLAYER_PREFS_INVERT_MOUSE, SaveSystem.PLAYER_PREFS_INVERT_MOUSE_DEFAULT_VAL);
    }


    void Update()
    {
        if (m_cursorIsLocked)
        {
            float yRot = (Input.GetAxis("Mouse X") + Input.GetAxis("Joy X")) * XSensitivity;
            float xRot = (Input.GetAxis("Mouse Y") + Input.GetAxis ("Joy Y")) * YSensitivity * invertMouseDirection;

            // Targets accumulate from stored values rather than being re-read, so rotations
            // written to these transforms elsewhere are overwritten next frame.
            m_CharacterTargetRot *= Quaternion.Euler(0f, yRot, 0f);
            m_CameraTargetRot *= Quaternion.Euler(-xRot, 0f, 0f);

            if(clampVerticalRotation)
                m_CameraTargetRot = ClampRotationAroundXAxis(m_CameraTargetRot);

            character.rotation = m_CharacterTargetRot;
            transform.localRotation = m_CameraTargetRot;
        }
    }

    public void SetCursorLock(bool value){
        m_cursorIsLocked = value;

        if (m_cursorIsLocked)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;

            if (OnCursorLock != null){
                OnCursorLock();
            }
        }
        else if (!m_cursorIsLocked)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;

            if (OnCursorRelease != null){
                OnCursorRelease();
            }
        }
    }

    void OnDestroy(){
        SetCursorLock(false);
    }

    Quaternion ClampRotationAroundXAxis(Quaternion q)
    {
		// Scaling by 1/w makes w equal 1, so x becomes the tangent of half the pitch. For example,
		// x = 1.732 gives 2·atan = 120°, which is clamped to 90°, and then x = tan(45°) = 1.
		q.x /= q.w;
		q.y /= q.w;
		q.z /= q.w;
		q.w = 1.0f;

		float angleX = 2.0f * Mathf.Rad2Deg * Mathf.Atan (q.x);

		angleX = Mathf.Clamp (angleX, MinimumX, MaximumX);

		q.x = Mathf.Tan (0.5f * Mathf.Deg2Rad * angleX);

        return q;
    }
}
