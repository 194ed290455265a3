using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(PlayerStats))]
public class PlayerControllerMovement : MonoBehaviour
{
    //These are for getting the input from the player
    [SerializeField] private InputActionAsset mInputActions;
    [SerializeField] private CharacterController mController;
    
    [SerializeField] private PlayerStats _stats;

    [SerializeField] private DashingController dashingController;

    //Input Bindings and Commands
    private InputActionMap _mPlayerMap;
    private InputAction _mMoveAction;
    private InputAction _mJumpAction;
    private InputAction _mDashAction;

    //Used to store Input Values
    private Vector2 _mMoveAmt;

    // Camera reference
    private Transform _mCameraTransform;

    // Store current and move velocity for smoothing
    private Vector3 _currentMove;
    private Vector3 _moveVelocity;

    //audio 
    bool _wasGrounded = true;
    bool _footStepsPlaying = false;
    FMOD.Studio.EventInstance _footstepInstance;
    
    
    void Awake()
    {
        //grabs all stats to be used in the functions all in seperate variables for code readability
        moveSpeed = _stats.WalkSpeed;
        moveSmoothTime = _stats.MoveSmoothTime;
        gravity = _stats.Gravity;
        jumpHeight = _stats.JumpHeight;

        //Audio Stuff
        _footstepInstance = FMODUnity.RuntimeManager.CreateInstance(_walkSound.fmodEvent);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(_footstepInstance, gameObject);

        _mPlayerMap = mInputActions.FindActionMap("Player", true);
        _mMoveAction = _mPlayerMap.FindAction("Move", true);
        _mJumpAction = _mPlayerMap.FindAction("Jump", true);
        _mDashAction = _mPlayerMap.FindAction("Dash", true);

        _mCameraTransform = Camera.main.transform;

        //Set cursor to disapear and be locked into play area
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        
    }

    private void OnEnable()
    {
        _mPlayerMap?.Enable();

        //jump in action is setup to be checked in one spot so i can check if player has jump in the air
        _mJumpAction.performed += OnJumpPerformed;
        _mDashAction.performed += OnDashPerformed;
    }

    private void OnDisable()
    {
        _mJumpAction.performed -= OnJumpPerformed;
        _mDashAction.performed -= OnDashPerformed;
        _mPlayerMap?.Disable();
    }

    private void Update()
    {
        Walking();

    }
    void OnDestroy()
    {
        if (_footstepInstance.isValid())
        {
            _footstepInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            _footstepInstance.release();
        }
    }

    private void Walking()
    {
        //Walking code
        //Gets input from input system
        _mMoveAmt = _mMoveAction.ReadValue<Vector2>();

        //Processes input values from 2d vector to a 3d vector that contains the same values
        Vector3 input = new Vector3(_mMoveAmt.x, 0, _mMoveAmt.y);

        //Sets movement direction to camera rotation to allow WASD to follow the camera
        input = _mCameraTransform.forward * input.z + _mCameraTransform.right * input.x;
        input.y = 0; //ensure no vertical movement from input movement thats done in gravity

        //Move the player in direction that the camera is facing
        Vector3 targetMove = input * moveSpeed;

        //Stops the movement from being stagnant so it moves smoother and is more controllable
        _currentMove = Vector3.SmoothDamp(_currentMove, targetMove, ref _moveVelocity, moveSmoothTime);

        if (mController.isGrounded && _verticalVelocity < 0)
        {
            _verticalVelocity = -2f;  //This forces the player onto the ground
        }

        HandleLandingAudio();

        _verticalVelocity += gravity * Time.deltaTime;
        _currentMove.y = _verticalVelocity;

        mController.Move(_currentMove * Time.deltaTime);
        HandleWalkingAudio();
    }

    void HandleWalkingAudio()
    {
        if (_footstepInstance.isValid())
             _footstepInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));

         bool isMoving = mController.isGrounded && new Vector3(_currentMove.x, 0, _currentMove.z).magnitude > 0.1f;

      if (isMoving && !_footStepsPlaying)
        {
        _footstepInstance.start();
         _footStepsPlaying = true;
        }
        else if (!isMoving && _footStepsPlaying)
        {
        _footstepInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        _footStepsPlaying = false;
        }
    }
    
    
    private bool _hasJumped;

    private void HandleLandingAudio()
    {
      
         if (!_wasGrounded && mController.isGrounded && _hasJumped)
         {
         _hasJumped = false;
        FMODUnity.RuntimeManager.PlayOneShot(_landSound.fmodEvent, transform.position);
         }
        _wasGrounded = mController.isGrounded;
          
    }



    private void OnJumpPerformed(InputAction.CallbackContext ctx)
    {
        if (mController.isGrounded)
        {
            FMODUnity.RuntimeManager.PlayOneShot(_jumpSound.fmodEvent, transform.position);
            _verticalVelocity = Mathf.Sqrt(jumpHeight * -2f * gravity);
            _hasJumped = true;
        }
    }

    private void OnDashPerformed (InputAction.CallbackContext ctx)
    {
        if (mController.isGrounded)
        {
            Vector3 input = new Vector3 (_currentMove.x, 0, _currentMove.z);
            dashingController.TryDash(input);

        }
    }

    //These store variables of the controller stats that i cant include in the player stats file
    //since they arent provided by the character controller component
    private float moveSpeed;
    private float moveSmoothTime;
    private float gravity;
    private float _verticalVelocity;
    private float jumpHeight;

    //Audio content for controller


    [SerializeField] private Audio.ScriptableObjects.Sound _walkSound;
    [SerializeField] private Audio.ScriptableObjects.Sound _landSound;
    [SerializeField] private Audio.ScriptableObjects.Sound _jumpSound;
    

    
}
