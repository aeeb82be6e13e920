/*
 * Moves the main camera around the level and keeps its view inside the MinX..MaxX and MinY..MaxY
 * bounds. Update runs only the touch path, UpdateMobileInput, unless the camera is frozen, Woody's
 * script camera is on, or the trick camera is on. A one-finger drag moves the camera against the
 * finger, and on release the camera keeps gliding with a speed that decays each frame. The Snap
 * methods set a target that later Update calls ease toward, and this easing takes priority over
 * touch input. Every move goes through the same clamp of the viewport corners to the bounds.
 */
using UnityEngine;
using NFH.AppLauncher;

public class CameraMover : MonoBehaviour {

    #region Vectors

	const float ScreenRatioDefault = 1.7777778f;	// 16:9 Screen ratio
	const float LevelWidthDefault = 18f;		// Level width
	const float LevelHeightDefault = 9.25f;		// Level height
	#endregion

    /// <summary>
    /// Found by the "MainCamera" tag in Awake, which runs before Start, so Start can already use
    /// it.
    /// </summary>
    Camera GameCamera;
    /// <summary>
    /// World-space bounds of the area the viewport may show. They limit the edges of the view, not
    /// the camera's center.
    /// </summary>
    public float MinX = -7;
    public float MaxX = 7;
    public float MinY = -3.5f;
    public float MaxY = 3.5f;

    public float SpeedX = 7;
    public float SpeedY = 7;
    
    /// <summary>
    /// Width in pixels of the screen-edge band where the mouse scrolls the camera in
    /// UpdateWindowsInput.
    /// </summary>
    float ScreenDeltaX = 5;
    float ScreenDeltaY = 5f;

    /// <summary>
    /// Seconds UpdateWindowsInput ignores input for. It counts down once and is not reset.
    /// </summary>
    public float HoldInterval = 0.1f;

    float ScreenRatio;

    TouchPhase CurrentTouchPhase;

    bool LockedLeft;
    bool LockedRight;
    bool LockedTop;
    bool LockedBottom;

    Vector3 LastCameraPosition;
    Vector3 NewCameraPosition;

	public Woody Woody;

	/// <summary>
	/// Base drag speed in world units per second, before it is scaled by the sensitivity factors.
	/// </summary>
	private const float MaxVelocity = 20f;
    
	private bool Frozen = false;
	private bool Interpolating = false;
	private Vector2 TargetPosition = new Vector2();
	public float MoveVelocity;
	/// <summary>
	/// Interpolation fraction from 0 to 1 used as the Lerp factor toward TargetPosition; reaching 1
	/// ends the interpolation.
	/// </summary>
	private float MovementDone = 0;

    /// <summary>
    /// Velocity state that Vector3.SmoothDamp reads and updates across frames; it must persist
    /// between calls.
    /// </summary>
    private Vector3 MobileCameraVelocity;
    public float MobileCameraSmoothTime = 0.05f;

    private Vector2 TouchStartLocation;
    /// <summary>
    /// Direction of the last drag and the speed it starts from, used for the glide after the finger
    /// lifts.
    /// </summary>
    private Vector3 SavedSwepDir;
    private float SavedMaxSpeed;

    /// <summary>
    /// True while the post-release glide is running.
    /// </summary>
    private bool Delay = false;

    private Vector3 ClampedTopRight;
    private Vector3 ClampedLeftButton;

	public const float STANDALONE_SENSIBILITY = 3f; 
	public const float ANDROID_SENSIBILITY = 6f; 
	public const float IOS_SENSIBILITY = 3f; 

	void Start()
	{
        // Start runs once, so SpeedX is scaled only once. At 1920x1080 the ratio is about 1.778,
        // which turns SpeedX 7 into about 12.44.
        ScreenRatio = (float)Screen.width / Screen.height;
        SpeedX *= ScreenRatio;

        CurrentTouchPhase = TouchPhase.Stationary;
        // Runs the starting position through the clamp so the first frame already respects the
        // bounds.
        SetFinalPosition(this.transform.position.x, this.transform.position.y);

	}

	void Awake()
	{
		GameCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent("Camera") as Camera;
	}

	void Update()
	{
        
		// Touch input and eased snaps both run only when none of the three blocking states holds.
		if(!Frozen && !Woody.IsScriptCameraEnabled() && !GameInfo.Instance.IsTrickCameraOn)
		{
            UpdateMobileInput();

		}
	}
  
	void UpdateWindowsInput()
	{
        // Subtracts frame time until the countdown reaches zero, so no mouse or key input is read
        // before then.
        if (HoldInterval > 0)
        {
            HoldInterval -= Time.deltaTime;
            return;
        }
		float mouseX = Input.mousePosition.x;
		float mouseY = Input.mousePosition.y;

		float camX = GameCamera.transform.position.x;
		float camY = GameCamera.transform.position.y;

		if(Interpolating)
		{
			// Each frame adds MoveVelocity times frame time and lerps from the current position,
			// not the start, so the motion slows near the target. With MoveVelocity 2 at 60 fps
			// the fraction grows by about 0.033 per frame, and when it reaches 1 the camera lands
			// exactly on the target.
			MovementDone += MoveVelocity * Time.deltaTime;
			if(MovementDone >= 1)
			{
				Interpolating = false;
				MovementDone = 1f;
			}
			camX = Mathf.Lerp(camX, TargetPosition.x, MovementDone);
			camY = Mathf.Lerp(camY, TargetPosition.y, MovementDone);
		}
		else
		{
			// Scrolls while the mouse is within ScreenDeltaX pixels of the left or right edge; the
			// else-if keeps only one horizontal direction per frame.
			if (mouseX > (Screen.width - ScreenDeltaX))
				camX += Time.deltaTime * SpeedX * (Level.Sensibility * STANDALONE_SENSIBILITY);
			else if (mouseX < ScreenDeltaX)
				camX -= Time.deltaTime * SpeedX * (Level.Sensibility * STANDALONE_SENSIBILITY);
			
			if (mouseY > (Screen.height - ScreenDeltaY))
				camY += Time.deltaTime * SpeedY * (Level.Sensibility * STANDALONE_SENSIBILITY);
			else if (mouseY < ScreenDeltaY)
				camY -= Time.deltaTime * SpeedY * (Level.Sensibility * STANDALONE_SENSIBILITY);
            
			// Controls the camera with the arrow keys, for debugging purpose
			if(Input.GetKey(KeyCode.RightArrow))
				camX += Time.deltaTime * SpeedX * (Level.Sensibility * STANDALONE_SENSIBILITY);
			if(Input.GetKey(KeyCode.LeftArrow))
				camX -= Time.deltaTime * SpeedX * (Level.Sensibility * STANDALONE_SENSIBILITY);
			if(Input.GetKey(KeyCode.UpArrow))
				camY += Time.deltaTime * SpeedY * (Level.Sensibility * STANDALONE_SENSIBILITY);
			if(Input.GetKey(KeyCode.DownArrow))
				camY -= Time.deltaTime * SpeedY * (Level.Sensibility * STANDALONE_SENSIBILITY);
		}
		// Mouse and key moves go through the same clamp as every other path.
		SetFinalPosition(camX, camY);
	}

    /// <summary>
    /// Places the camera, then pushes it back inside the bounds. If the top-right viewport corner
    /// is at x 8 with MaxX 7, delta.x is -1 and the camera shifts left by 1. The bottom-left check
    /// runs after it, so if the bounds are narrower than the view, the Min side wins.
    /// </summary>
    void SetFinalPosition(float camX, float camY)
    {
        GameCamera.transform.position = new Vector3(camX, camY, GameCamera.transform.position.z);

        Vector3 oldPos = GameCamera.transform.position;

        // Clamp camera position
        Vector3 topRight = GameCamera.ViewportToWorldPoint(new Vector3(1, 1));
        Vector3 delta = new Vector3();
        delta.x = Mathf.Min(MaxX - topRight.x, 0);
        delta.y = Mathf.Min(MaxY - topRight.y, 0);
        GameCamera.transform.position += delta;
        // The bottom-left corner comes from this object's own Camera component, while the
        // top-right corner comes from GameCamera.
        Vector3 leftButton = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0, 0));
        delta.x = Mathf.Max(MinX - leftButton.x, 0);
        delta.y = Mathf.Max(MinY - leftButton.y, 0);
        GameCamera.transform.position += delta;


        // If the clamp moved the camera during an interpolation, the target cannot be reached, so
        // the fraction is forced to 1 and the next frame ends the interpolation.
        if (Interpolating)
        {
            if (GameCamera.transform.position.x != oldPos.x ||
                GameCamera.transform.position.y != oldPos.y)
            {
                MovementDone = 1;
            }
                
        }
    }

    void OnTriggerExit(Collider other)
    {
		SetMovementLocked(other, false);
    }

	/// <summary>
	/// Matches the trigger's name without regard to case, on "left", "right", "top" and "bottom".
	/// Any other name changes nothing.
	/// </summary>
	void SetMovementLocked(Collider other, bool locked)
	{
		if(other != null && other.name != null)
		{
			switch (other.name.ToLower())
			{
			case "left":
				LockedLeft = locked;
				break;
			case "right":
				LockedRight = locked;
				break;
			case "top":
				LockedTop = locked;
				break;
			case "bottom":
				LockedBottom = locked;
				break;
			}
		}
	}

    /// <summary>
    /// Enter and Stay both set the lock and Exit clears it, so the flag follows whether this object
    /// overlaps the named trigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
		SetMovementLocked(other, true);
    }

    void OnTriggerStay(Collider other)
    {
		SetMovementLocked(other, true);
    }

    void UpdateMobileInput() 
    {
        // While easing toward a target, touch input and the glide are skipped entirely for that
        // frame.
        if (Interpolating)
        {
			MovementDone += MoveVelocity * Time.deltaTime;
			if(MovementDone >= 1)
			{
				Interpolating = false;
				MovementDone = 1;
			}
			
			float camX = GameCamera.transform.position.x;
			float camY = GameCamera.transform.position.y;
			
			camX = Mathf.Lerp(camX, TargetPosition.x, MovementDone);
			camY = Mathf.Lerp(camY, TargetPosition.y, MovementDone);
            SetFinalPosition(camX, camY);
			return;
        }
        
        if (Delay)
        {
            // Decay is 1.5 per frame, not per second, so glide length depends on frame rate. A
            // release at a speed of 30 glides for 20 frames.
            SavedMaxSpeed -= 1.5f;

            if (SavedMaxSpeed <= 0)
            {
                Delay = false;
            }
            else
            {
                // The glide moves along the last drag direction at the decaying speed and is
                // clamped the same way as a drag.
                GameCamera.transform.position += SavedSwepDir * SavedMaxSpeed * Time.deltaTime * (Level.Sensibility * ANDROID_SENSIBILITY);
                // Clamp camera position
                Vector3 topRight = GameCamera.ViewportToWorldPoint(new Vector3(1, 1));
                Vector3 delta = new Vector3();
                delta.x = Mathf.Min(MaxX - topRight.x, 0);
                delta.y = Mathf.Min(MaxY - topRight.y, 0);
                ClampedTopRight = delta;

                GameCamera.transform.position += delta;
                Vector3 leftButton = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0, 0));
                delta.x = Mathf.Max(MinX - leftButton.x, 0);
                delta.y = Mathf.Max(MinY - leftButton.y, 0);
                ClampedLeftButton = delta;

                GameCamera.transform.position += delta;
            }
        }

        Touch screenTouch;
        
        // With no touch the method returns here, after the glide above has already been applied.
        if (Input.touches.Length <= 0)
        {
            return;
        }
        else
        {
            screenTouch = Input.touches[0];
        }

        CurrentTouchPhase = screenTouch.phase;
        
        // A new touch stops any glide and records where the touch started, for the HUD check on
        // later Moved frames.
        if (CurrentTouchPhase == TouchPhase.Began)
        {
            Woody.ClickCanceled = false;
            Delay = false;
            TouchStartLocation = screenTouch.position;
        }

        else if (CurrentTouchPhase == TouchPhase.Canceled || CurrentTouchPhase == TouchPhase.Ended)
        {
            // Releasing or cancelling the touch starts the glide with the direction and speed
            // saved by the last drag frame.
            Delay = true;
        }
		
        else if (CurrentTouchPhase == TouchPhase.Moved)
        {
            // A move only drags the camera if the finger moved more than 3 pixels this frame and
            // the touch began outside the HUD's main background rect.
            if (screenTouch.deltaPosition.magnitude > 3 && !Helpers.PointInRect(TouchStartLocation, Woody.HUD.MainBackgroundRect))
            {
				// Set on every drag frame. Began is the only phase that clears it.
				Woody.ClickCanceled = true;
                LastCameraPosition = GameCamera.transform.position;
                // The camera moves against the finger, so the level follows the drag.
                Vector3 newDir = (-new Vector3(screenTouch.deltaPosition.x, screenTouch.deltaPosition.y)).normalized;
                // Normalizing makes drag speed independent of finger speed; only the direction of
                // the touch delta is used.
                newDir.z = 0;
                SavedSwepDir = newDir;
                GameCamera.transform.position += newDir * MaxVelocity * Time.deltaTime * (Level.Sensibility * ANDROID_SENSIBILITY);

                // Clamp camera position
                Vector3 topRight = GameCamera.ViewportToWorldPoint(new Vector3(1,1));
                Vector3 delta = new Vector3();
                delta.x = Mathf.Min(MaxX - topRight.x, 0);
                delta.y = Mathf.Min(MaxY - topRight.y, 0);
                ClampedTopRight = delta;

                GameCamera.transform.position += delta;
                Vector3 leftButton = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0,0));
                delta.x = Mathf.Max(MinX - leftButton.x, 0);
                delta.y = Mathf.Max(MinY - leftButton.y, 0);

                ClampedLeftButton = delta;

                GameCamera.transform.position += delta;

                // The clamped destination is computed first, and then the camera is put back and
                // SmoothDamped toward it. With a smooth time of 0.05 s, it covers only part of the
                // step each frame.
                NewCameraPosition = GameCamera.transform.position;
                GameCamera.transform.position = LastCameraPosition;
                GameCamera.transform.position = Vector3.SmoothDamp(GameCamera.transform.position, NewCameraPosition,ref MobileCameraVelocity,MobileCameraSmoothTime);
                
                // The finger's pixel movement this frame becomes the starting speed of the glide
                // after release.
                SavedMaxSpeed = screenTouch.deltaPosition.magnitude;
            }
        }
    }

    /// <summary>
    /// Zeroes each component of the caller's vector that points toward a locked side; ref means the
    /// caller's own vector is changed.
    /// </summary>
    void ApplyMovementLock(ref Vector3 desiredVelocity)
    {

		if (LockedLeft && desiredVelocity.x < 0)
			desiredVelocity.x = 0;
		else if (LockedRight && desiredVelocity.x > 0)
			desiredVelocity.x = 0;
		if (LockedBottom && desiredVelocity.y < 0)
			desiredVelocity.y = 0;
		else if (LockedTop && desiredVelocity.y > 0)
			desiredVelocity.y = 0;
    }

	/// <summary>
	/// Jumps straight to Woody, clamped, with no easing.
	/// </summary>
	internal void SnapToWoodyImmediate()
	{
		SetFinalPosition(Woody.transform.position.x, Woody.transform.position.y);
	}

    internal void SnapToWoody()
    {
        SnapToPawn(Woody);
    }

	/// <summary>
	/// Restarting at 0 means a new snap replaces any easing already in progress.
	/// </summary>
	void InterpolateToPosition(float x, float y)
	{
		Interpolating = true;
		MovementDone = 0;
		TargetPosition = new Vector2(x, y);
	}

    internal void SnapToRottweiler()
    {
        SnapToPawn(GameInfo.Instance.Rottweiler);
    }

    /// <summary>
    /// SnapToPawn also returns on null, so a missing Mother leaves the camera where it is.
    /// </summary>
    internal void SnapToMother()
	{
        if (GameInfo.Instance.Mother != null)
        {
            SnapToPawn(GameInfo.Instance.Mother);
        }
	}

	/// <summary>
	/// Jumps straight to the Rottweiler, clamped, with no easing.
	/// </summary>
	internal void SnapToRottweilerImmediate()
	{
        SetFinalPosition(GameInfo.Instance.Rottweiler.transform.position.x, GameInfo.Instance.Rottweiler.transform.position.y);
	}


	private void SnapToPawn(Pawn pawn)
	{
		if(pawn == null) return;

		InterpolateToPosition(pawn.transform.position.x, pawn.transform.position.y);
	}

	/// <summary>
	/// This overload only sets the freeze; Freeze(false) clears it.
	/// </summary>
	internal void Freeze()
	{
		Frozen = true;
	}

    internal void Freeze(bool freeze)
    {
        Frozen = freeze;
    }
}
