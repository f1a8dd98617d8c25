using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, in the shape of the class Unity generates from an input asset: one
/// Player map whose actions are bound by control path.
/// </summary>
public class InputControls
{
    private readonly InputActionMap m_Player = new InputActionMap("Player");
    private readonly InputAction m_Player_Movement;
    private readonly InputAction m_Player_PressButton;
    private readonly InputAction m_Player_ClickMouse;
    private readonly InputAction m_Player_UnclickMouse;

    public InputControls()
    {
        // Movement reads the pointer's delta and the gamepad's right stick as a Vector2.
        m_Player_Movement = m_Player.AddAction("Movement", binding: "<Pointer>/delta");
        m_Player_Movement.AddBinding("<Gamepad>/rightStick");

        m_Player_PressButton = m_Player.AddAction("PressButton", binding: "<Pointer>/press");
        m_Player_PressButton.AddBinding("<Gamepad>/buttonSouth");

        // The same button twice: ClickMouse performs when it goes down, UnclickMouse when it is
        // released.
        m_Player_ClickMouse = m_Player.AddAction("ClickMouse", binding: "<Mouse>/leftButton");
        m_Player_UnclickMouse = m_Player.AddAction("UnclickMouse", binding: "<Mouse>/leftButton", interactions: "press(behavior=1)");
    }

    public PlayerActions Player => new PlayerActions(this);

    public struct PlayerActions
    {
        private readonly InputControls m_Wrapper;

        public PlayerActions(InputControls wrapper) { m_Wrapper = wrapper; }

        public InputAction Movement => m_Wrapper.m_Player_Movement;
        public InputAction PressButton => m_Wrapper.m_Player_PressButton;
        public InputAction ClickMouse => m_Wrapper.m_Player_ClickMouse;
        public InputAction UnclickMouse => m_Wrapper.m_Player_UnclickMouse;

        public void Enable() { m_Wrapper.m_Player.Enable(); }
        public void Disable() { m_Wrapper.m_Player.Disable(); }
    }
}
