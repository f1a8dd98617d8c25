/*
 * Turns the Player action map of InputControls into a shared direction vector and a press event.
 * Awake keeps a single instance and builds the controls, and OnEnable and OnDisable switch the
 * Player map on and off. Start attaches the callbacks, after which movement writes direction and
 * PressButton fires the static pressEvent.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;


public class InputManager : MonoBehaviour
{
    public static InputManager instance;

    private InputControls controls;

    public Vector2 direction;

    public delegate void OnPressEvent();

    [SerializeField] bool mouseDown;
    public static OnPressEvent pressEvent;

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        controls = new InputControls();
    }

    void Start()
    {
        SetPhaseCallback();
        
    }

    void SetPhaseCallback()
    {
        controls.Player.Movement.performed += ctx => Move();
        controls.Player.Movement.canceled += ctx => direction = Vector2.zero;

        controls.Player.PressButton.performed += ctx => PressInput();

        controls.Player.ClickMouse.performed += ctx => mouseDown = true;
        controls.Player.UnclickMouse.performed += ctx => mouseDown = false;
    }

    void PressInput()
    {
        // Presses over a UI element are ignored, so clicking a menu button does not also raise
        // pressEvent.
        if(pressEvent != null && !EventSystem.current.IsPointerOverGameObject())
        {
            pressEvent();
        }        
    }

    private void Move()
    {
        // The Movement value is read only while the mouse button is held; otherwise a connected
        // gamepad's right stick supplies the direction.
        if(Mouse.current != null && mouseDown)
        {
            direction = controls.Player.Movement.ReadValue<Vector2>();
        }
        else if (Gamepad.current != null)
        {
            direction = Gamepad.current.rightStick.ReadValue();
        }
    }

    private void OnEnable()
    {
        controls.Player.Enable();
    }

    private void OnDisable()
    {
        controls.Player.Disable();
    }
}
