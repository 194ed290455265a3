using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(PlayerStats))]
public class CrouchingController : MonoBehaviour
{
    public InputActionAsset
        mInputActions; //stores all actions for determining movement from user input
    public CharacterController mController; //Reference to the attached CharacterController

    //cameras
    public Camera playerCamera;

    //Player Stats component
    [SerializeField] private PlayerStats _stats;

    //Input Bindings and Commands
    private InputActionMap _mPlayerMap;
    private InputAction _crouchAction;

    //storing heights
    private float _standingHeight;
    private float _crouchHeight;
    private float _currentHeight;
    private bool _isCrouching;

    //camera stuff
    private Vector3 initialCameraPos;
    [SerializeField] Transform cameraRoot;
    private Vector3 initialCameraRootPos;

    //transition speed
    float crouchTransitionSpeed = 10f;

    private void Awake()
    {
        //Get stats from player stats
        _crouchHeight = _stats.CrouchHeight;

        //Set Inital height
        _standingHeight = mController.height;
        _currentHeight = _standingHeight;

        //Set Inital camera positions
        initialCameraRootPos = cameraRoot.localPosition;
        initialCameraPos = playerCamera.transform.localPosition;

        //Get input actions and store them 
        _mPlayerMap = mInputActions.FindActionMap("Player", true);
        _crouchAction = _mPlayerMap.FindAction("Crouch", true);
    }

    private void OnEnable()
    {
        // Set subscribers for crouch input actions
        _crouchAction.performed += OnCrouch;
        _crouchAction.canceled += OnCrouch;
    }

    private void OnDisable()
    {
        //Remove subscribers for crouch
        _crouchAction.performed -= OnCrouch;
        _crouchAction.canceled -= OnCrouch;
    }

    private void OnCrouch(InputAction.CallbackContext ctx)
    {
        _isCrouching = _crouchAction.ReadValue<float>() > 0f;
    }

    private void Update()
    {
        
        float targetHeight = _isCrouching ? _crouchHeight : _standingHeight;
        _currentHeight = Mathf.Lerp(_currentHeight, targetHeight, Time.deltaTime * crouchTransitionSpeed);
        mController.height = _currentHeight;
        Vector3 heightOffset = new Vector3(0f, (_standingHeight - _currentHeight) / 2f, 0f);
        cameraRoot.localPosition = initialCameraRootPos - heightOffset;

    }

}
