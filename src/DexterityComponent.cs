/*
 * Runs a timed balance mini-game. StartDexterity freezes Woody and the camera and places a cursor
 * rect, a target rect and an item rect around Woody's screen position. Each FixedUpdate then
 * drifts the cursor with random and touch movement, keeps it inside the target, and raises or
 * lowers PercentageDone by how close the two centres are. Reaching CompletedPercentage wins and
 * dropping to 10 loses; both outcomes go through CleanUp, which releases the freezes. While the
 * trick camera is on, starting and updating are put off.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DexterityComponent : MonoBehaviour
{
	public GUIDepth TexturesGUIDepth = GUIDepth.BackHUD;

	private const float FILL_SPEED = 1f;
	private const float FILL_SPEED_BOOST = 0.2f;
	/// <summary>
	/// Bounds the per-second change of PercentageDone before FillSpeed: coinciding centres add 25,
	/// and centres 50 reference units apart remove 25.
	/// </summary>
	protected float MaxSway = 25.0f;
	protected float MinSway = 0.01f;
	protected float FillSpeed = FILL_SPEED;
	/// <summary>
	/// PercentageDone starts at 20 in StartDexterity and must climb to this value to win; 10 or
	/// below loses.
	/// </summary>
	protected float CompletedPercentage = 85.0f;

	public Texture ForegroundTexture;
	public Rect ForegroundRect;
	public Texture BackgroundTexture;
	public Rect BackgroundRect;
	public Texture BackgroundTextureWrong;
	public Texture BackgroundTextureItem;
	public Rect BackgroundTextureItemRect;

	protected Vector3 LastMousePosition;
	protected float PercentageDone;
	/// <summary>
	/// Random drift chosen by UpdateRandomMovement and held for UpdateMovementDelta seconds.
	/// </summary>
	protected Vector2 UpdateMovementRandomVector;
	protected const float UpdateMovementDelta = 1f;
	protected float LastUpdateMovementTime;
	protected float SensitivityFactorRandomPosition = 20.0f; 
	protected float SensitivityFactor = 25.0f;
	/// <summary>
	/// Starts at 0, so the first pass through the initialization step sets initialized and returns;
	/// cursor movement begins on the next tick.
	/// </summary>
	private float timer;
	private float AlerterDelay = 1.0f;
	/// <summary>
	/// Lets the seen-by-mother-or-Rottweiler check restart the round only once, because nothing
	/// here sets it back to true.
	/// </summary>
	private bool UpdateAux = true;
	private bool initialized;

	public MouseCursor MouseCursor;
	public Woody Woody;

	internal float MousePositionX;
	internal float MousePositionY;

	internal Vector2 MarginLeftUp;
	internal Vector2 MarginRightDown;
	internal Vector2 MarginDifference;

	/// <summary>
	/// Keeps the normal target texture so that CheckMargins and CleanUp can restore it after
	/// BackgroundTextureWrong was swapped in.
	/// </summary>
	private Texture BackgroundTextureAux;

	private AsyncOperation LoadingOperation;

	internal bool FirstTimeOnly;
    public Texture FieldAlarmFull;
    /// <summary>
    /// A 180-degree turn around the target's centre flips the fill, so a group clipped from the top
    /// shows as filling from the bottom.
    /// </summary>
    private float fillRotation = 180;

	public Rottweiler Rottweiler;

	private float barDisplay = 0; //current progress
	private float sway = 0; //Que velocidade anda
	public Item alerter;

	internal bool RottInAnimation;

	/// <summary>
	/// Set on a loss, on some wins and by the seen check; the next FixedUpdate that runs calls
	/// StartDexterity again.
	/// </summary>
	private bool StartDexterityAgain;

	public Rect ForegroundRectAux;
	public Rect BackgroundRectAux;
	public Rect BackgroundTextureItemRectAux;

	public bool HideObjectDuringDexterity = false;

	public CameraMover GameCamera;

	void Awake()
	{
		// Requires an object tagged MainCamera that carries a CameraMover, because FreezeCamera
		// goes through this reference.
		GameCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent("CameraMover") as CameraMover;
	}

	private float Dificulty = 2;

	private bool RequiredStart;

	private float ratioX;
	private float ratioY;
	private float foregroundCenterX;
	private float backgroundCenterX;
	private float foregroundCenterY;
	private float backgroundCenterY;
	private Matrix4x4 savedGUIMatrix;

	void Start()
	{
		// While the trick camera is on, the start is deferred; FixedUpdate polls RequiredStart and
		// starts the round once the camera is off.
		if ( ! GameInfo.Instance.IsTrickCameraOn )
		{
			StartDexterity();
		}
		else
		{
			RequiredStart = true;
		}
	}

	public void StartDexterity()
	{
		BackgroundTextureAux = BackgroundTexture;

		GameInfo.Instance.IsDexterityOn = true;

		SensitivityFactorRandomPosition = 60f;
		Dificulty = 2f;

		PercentageDone = 20f;

		FirstTimeOnly = false;

		GameInfo.Instance.GameCamera.SnapToWoodyImmediate();

		// WorldToScreenPoint measures y from the bottom of the screen, and flipping it gives GUI
		// coordinates, where y grows downward.
		Vector2 screenPositionWoody = Camera.main.WorldToScreenPoint(transform.position);
		screenPositionWoody.y = Screen.height - screenPositionWoody.y;

		ForegroundRect.x = 0;
		ForegroundRect.y = 0;
		BackgroundRect.x = 0;
		BackgroundRect.y = 0;
		BackgroundTextureItemRect.x = 0;
		BackgroundTextureItemRect.y = 0;
		
		// Sizes scale from a 1280x800 reference using integer division. At 1920x1080 the cursor is
		// 120 wide and 108 high; at 1366 wide it is 85, truncated from 85.375.
		ForegroundRect.height = Screen.height * 80 / 800;
		ForegroundRect.width = Screen.width * 80 / 1280;
		ForegroundRect.x = screenPositionWoody.x -  ForegroundRect.width / 1.2f + ForegroundRectAux.x;
		ForegroundRect.y = screenPositionWoody.y - ForegroundRect.height * 2.5f + ForegroundRectAux.y;
		
		BackgroundRect.height = Screen.height * 190 / 800;
		BackgroundRect.width = Screen.width * 190 / 1280;
		BackgroundRect.x = screenPositionWoody.x - BackgroundRect.width / 1.5f + BackgroundRectAux.x;
		// At 1280x800 with zero offsets, the target centre lands about 5 units left of the cursor
		// centre and about 1.7 units below it, so sway starts near 25 - 6.7 = 18.3.
		BackgroundRect.y = screenPositionWoody.y - (BackgroundRect.height + BackgroundRect.height / 3) + BackgroundRectAux.y;
		
		BackgroundTextureItemRect.height = Screen.height * 80 / 800;
		BackgroundTextureItemRect.width = Screen.width * 80 / 1280;
		BackgroundTextureItemRect.x = screenPositionWoody.x -  BackgroundTextureItemRect.width / 1.2f + BackgroundTextureItemRectAux.x;
		BackgroundTextureItemRect.y = screenPositionWoody.y - BackgroundTextureItemRect.height * 2.5f + BackgroundTextureItemRectAux.y;

		// Confined keeps the mouse inside the game window for the round; CleanUp sets it back to
		// None.
		Cursor.lockState = CursorLockMode.Confined;
		
		FreezeCamera(true);

		Woody.Freeze();

		if ( HideObjectDuringDexterity )
		{
			alerter.SetObjectHidden(true);
		}
	}

	public void Initialize()
	{
	}
	
	void FixedUpdate()
	{
		if ( RequiredStart )
		{
			if ( ! GameInfo.Instance.IsTrickCameraOn )
			{
				RequiredStart = false;
				StartDexterity();
			}
			return;
		}

		if ( GameInfo.Instance.IsTrickCameraOn ) return;

		GameInfo.Instance.GameCamera.SnapToWoodyImmediate();

		if ( StartDexterityAgain )
		{
			StartDexterityAgain = false;

			StartDexterity();
		}

		if ( UpdateAux )
		{
			// The first time the mother or the Rottweiler sees Woody, the round is cleaned up and
			// a restart is flagged instead of continuing.
			if(GameInfo.Instance.CanMotherSeeWoody() || GameInfo.Instance.CanRottweilerSeeWoody())
			{
				UpdateAux = false;
				
				CleanUp();

				StartDexterityAgain = true;
				return;
			}
		}
			
		if ( !initialized )
		{
			timer -= Time.deltaTime;
			if ( timer <= 0.0f )
			{
				initialized = true;
				Initialize();
			}
			return;
		}

		Vector2 Movement = new Vector2();
		
		// Update for touch
		if (Input.touchCount > 0)
		{
			// A touch drag is scaled by SensitivityFactor (25). Mouse movement adds nothing, since
			// MousePositionX and MousePositionY are zeroed below.
			Movement = Input.touches[0].deltaPosition * SensitivityFactor;
		}	
		else
		{
			Movement = new Vector2();
		}
	
			MousePositionX = 0;
			MousePositionY = 0;

			float randomX;
			float randomY;

			UpdateRandomMovement(out randomX, out randomY);
            // The first tick after each StartDexterity leaves the cursor where it was placed.
            if ( ! FirstTimeOnly )
            {
                FirstTimeOnly = true;
            }
            else if ( CheckMargins() )
            {
                // Movement is in units per second times the step. Y is subtracted because touch
                // deltas grow upward while GUI y grows downward. For example, a drift of 20 times
                // Dificulty 2 is 40 units per second, which moves the cursor 0.8 pixels in a 0.02
                // s step.
                ForegroundRect.x += ((Movement.x + randomX) * Time.deltaTime) + MousePositionX;
                ForegroundRect.y -= ((Movement.y + randomY) * Time.deltaTime) + MousePositionY;
                FillSpeed = FILL_SPEED;
            }
			

			// Converts screen pixels back to 1280x800 units, so the sway distance means the same
			// at any resolution.
			ratioX = 1280f/Screen.width;
			ratioY = 800f/Screen.height; 
			
			foregroundCenterX = Mathf.Abs(ForegroundRect.x + ForegroundRect.width / 2f)* ratioX;
			backgroundCenterX = Mathf.Abs(BackgroundRect.x + BackgroundRect.width / 2f)* ratioX;
			
			foregroundCenterY = Mathf.Abs(ForegroundRect.y + ForegroundRect.height / 2f) * ratioY;
			backgroundCenterY = Mathf.Abs(BackgroundRect.y + BackgroundRect.height / 2f) * ratioY;
			
			// Sway is the horizontal plus vertical distance between the centres, taken away from
			// MaxSway. Centres 6.7 apart give 18.3; centres 60 apart give -35, which is clamped to
			// -25.
			sway = Mathf.Abs(foregroundCenterX - backgroundCenterX) + Mathf.Abs(foregroundCenterY - backgroundCenterY) ;//Somatorio de distancias
			sway = MaxSway - sway;
			sway = Mathf.Clamp(sway, -MaxSway, MaxSway);
			// At FillSpeed 1 and a 0.02 s step, a sway of 18.3 adds about 0.37 points per tick.
			PercentageDone += sway * FillSpeed * Time.deltaTime;//velocidade de movimento final
		

			if ( PercentageDone >= CompletedPercentage )
			{
				WinDexterity();
			}
			else if ( PercentageDone <= 10.0f )
			{
                // For items with DexterityCannotLose, the percentage is held at 12, just above the
                // loss line, so the round goes on.
                if(!alerter.DexterityCannotLose)
                {
				    LoseDexterity();
                }
                else
                {
                    PercentageDone = 12;
                }
			}
		
	}
	
	/// <summary>
	/// Keeps the cursor's top-left corner inside a box from 20% to 40% across and down the target;
	/// with a target at x 100 and width 190, x may range from 138 to 176. While a clamp applies the
	/// target shows BackgroundTextureWrong, otherwise the normal texture is restored, and every
	/// path returns true.
	/// </summary>
	private bool CheckMargins()
	{

		MarginDifference.x = BackgroundRect.width;
		MarginDifference.y = BackgroundRect.height;
		
		MarginLeftUp.x = MarginDifference.x * FILL_SPEED_BOOST + BackgroundRect.x;
		MarginLeftUp.y = MarginDifference.y * FILL_SPEED_BOOST + BackgroundRect.y;
		
		MarginRightDown.x = BackgroundRect.x + BackgroundRect.width - MarginDifference.x * 0.6f;
		MarginRightDown.y = BackgroundRect.y + BackgroundRect.height - MarginDifference.y * 0.6f;		
		if(ForegroundRect.x <= MarginLeftUp.x)
		{
			ForegroundRect.x = MarginLeftUp.x;
			BackgroundTexture = BackgroundTextureWrong;
			FillSpeed = FILL_SPEED + FILL_SPEED_BOOST;
			if(ForegroundRect.y <= MarginLeftUp.y)
			{
				ForegroundRect.y = MarginLeftUp.y;
				BackgroundTexture = BackgroundTextureWrong;
				FillSpeed = FILL_SPEED + FILL_SPEED_BOOST;
				return true;
			}
			else if (ForegroundRect.y > MarginRightDown.y)
			{
				ForegroundRect.y = MarginRightDown.y;
				BackgroundTexture = BackgroundTextureWrong;
				FillSpeed = FILL_SPEED + FILL_SPEED_BOOST;
				return true;
			}
			
			return true;
		}
		
		
		if (ForegroundRect.x > MarginRightDown.x)
		{
			ForegroundRect.x = MarginRightDown.x;
			BackgroundTexture = BackgroundTextureWrong;
			FillSpeed = FILL_SPEED + FILL_SPEED_BOOST;
			if(ForegroundRect.y <= MarginLeftUp.y)
			{
				ForegroundRect.y = MarginLeftUp.y;
				BackgroundTexture = BackgroundTextureWrong;
				FillSpeed = FILL_SPEED + FILL_SPEED_BOOST;
				return true;
			}
			else if (ForegroundRect.y > MarginRightDown.y)
			{
				ForegroundRect.y = MarginRightDown.y;
				BackgroundTexture = BackgroundTextureWrong;
				FillSpeed = FILL_SPEED + FILL_SPEED_BOOST;
				return true;
			}
			
			return true;
		}
		
		if(ForegroundRect.y <= MarginLeftUp.y)
		{
			ForegroundRect.y = MarginLeftUp.y;
			BackgroundTexture = BackgroundTextureWrong;
			FillSpeed = FILL_SPEED + FILL_SPEED_BOOST;
			return true;
		}
		
		else if (ForegroundRect.y > MarginRightDown.y)
		{
			ForegroundRect.y = MarginRightDown.y;
			BackgroundTexture = BackgroundTextureWrong;
			FillSpeed = FILL_SPEED + FILL_SPEED_BOOST;
			return true;
		}
		
		BackgroundTexture = BackgroundTextureAux;
		return true;
	}
	
	/// <summary>
	/// A new drift is drawn once per UpdateMovementDelta second. The integer Random.Range(-20, 20)
	/// yields -20 to 19, and Random.Range(-1, 1) yields -1 or 0, so each axis is negated about half
	/// the time.
	/// </summary>
	private void UpdateRandomMovement(out float randomX, out float randomY)
	{
		if ( Time.time - LastUpdateMovementTime > UpdateMovementDelta )
		{
			LastUpdateMovementTime = Time.time;
			UpdateMovementRandomVector.x = UnityEngine.Random.Range(-20, 20);
			if ( UnityEngine.Random.Range(-1,1) < 0 )
			{
				UpdateMovementRandomVector.x =- UpdateMovementRandomVector.x;
			}
			UpdateMovementRandomVector.y = UnityEngine.Random.Range(-20, 20);
			if ( UnityEngine.Random.Range(-1,1) < 0 )
			{
				UpdateMovementRandomVector.y =- UpdateMovementRandomVector.y;
			}
		}

		randomX = UpdateMovementRandomVector.x * Dificulty;
		randomY = UpdateMovementRandomVector.y * Dificulty;
	}
	
	void LoseDexterity()
	{
		CleanUp();

		Woody.AnimController.PlaySingleAnimation(AnimationState.DexterityFailed);

		StartDexterityAgain = true;

        DexterityAlert();
    }

	void WinDexterity()
	{
		Woody.MouseClickAfterDexterity = true;

        CleanUp();
             
		Woody.DexterityDone = true;

		// When this flag is set, alerter must be a SearchItem, or the cast throws
		// InvalidCastException.
		if ( alerter.DexterityRunOtherAnimationWhenFinished )
		{
			SearchItem searchItem = (SearchItem)alerter;
			
			searchItem.DexterityOtherAnimation = ItemAnimationState.N2TrickItemUseNormal;
			
			searchItem.PlayItemAnimation(searchItem.DexterityOtherAnimation);
		}

		if ( alerter.ActivateTrickItemIfSearchItem )
		{
			alerter.Tricked = true;
		}

		// Trick items, and items with something still to take, run the mini-game again.
		if ( alerter.DexterityTrickItem || alerter.TakeItemCount > 0)
		{
			StartDexterityAgain = true;
		} 

	}

	/// <summary>
	/// Undoes StartDexterity: it clears IsDexterityOn, disables this component so FixedUpdate and
	/// OnGUI stop, restores the texture, unfreezes Woody and the camera, and releases the cursor.
	/// </summary>
	void CleanUp()
	{
		GameInfo.Instance.IsDexterityOn = false;
		enabled = false;
		BackgroundTexture = BackgroundTextureAux;

		Woody.UnFreeze();

		if ( alerter.HideInDexterity )
		{
			alerter.SetObjectHidden(false);
		}

		Cursor.lockState = CursorLockMode.None;

		FreezeCamera(false);

		if ( HideObjectDuringDexterity )
		{
			alerter.SetObjectHidden(false);
		}
	}
	
	IEnumerator CoRoutineDexterityAlert()
	{
		yield return new WaitForSeconds(AlerterDelay);
		
		DexterityAlert();
	}
	
	/// <summary>
	/// A moving Rottweiler is sent to the alerter item with a far surprise action; otherwise
	/// RottInAnimation is raised instead.
	/// </summary>
	void DexterityAlert()
	{
		if ( Rottweiler.AnimController.IsMoving() == true )
		{
			Rottweiler.SurpriseActionFar.Item = alerter;
			
			Rottweiler.CheckHiddenItem();
			
			Rottweiler.StartSurpriseActionFar(true, null);
		}
		else
		{
			RottInAnimation = true;
		}
	}

	void OnGUI()
	{
		Helpers.SetGUIDepth(TexturesGUIDepth);

		if ( GameInfo.Instance.IsTrickCameraOn ) return;

		if (Event.current.type != EventType.Repaint) { return; }
		
		GUI.DrawTexture(BackgroundRect, BackgroundTexture);

		// The matrix is saved and restored so the rotation touches only the fill. The group is
		// clipped to PercentageDone percent of the height, so at 50 the top half is drawn and the
		// rotation shows it as the bottom half.
		savedGUIMatrix = GUI.matrix;
		GUIUtility.RotateAroundPivot(fillRotation, new Vector2(BackgroundRect.x + BackgroundRect.width*0.5f, BackgroundRect.y + BackgroundRect.height*0.5f));
		GUI.BeginGroup(new Rect(BackgroundRect.x, BackgroundRect.y, BackgroundRect.width, BackgroundRect.height * (PercentageDone/100)));
		GUI.DrawTexture(new Rect(0,0, BackgroundRect.width, BackgroundRect.height), FieldAlarmFull);
		GUI.EndGroup();
		GUI.matrix = savedGUIMatrix;

		Graphics.DrawTexture(BackgroundTextureItemRect, BackgroundTextureItem);

		Graphics.DrawTexture(ForegroundRect, ForegroundTexture);
	}

	void FreezeCamera(bool freeze)
	{
		GameCamera.Freeze(freeze);
	}
}
