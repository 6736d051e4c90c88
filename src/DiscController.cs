/*
 * Animates one disc toward its target stack each frame and plays lift and landing sounds. Hover,
 * Drop and SetStack only change the target stack and the hover flag. Update then moves the disc on
 * one axis per frame: up to the GameController's hoverAltitude, across to the stack's x, then down
 * to the height GetTargetY returns.
 */
using UnityEngine;

public class DiscController : MonoBehaviour {
	private GameController gameController;
	public int index;
	private AudioClip up;
	private AudioClip down;
	public bool hover = false;
	
	private int stack;
	private int fromIndex = -1;
	/// <summary>
	/// lay is true while the disc rests. The lift sound plays only when leaving that state, and
	/// landing within 0.01 of the target sets it again.
	/// </summary>
	private bool lay = true;
	
	// Use this for initialization
	void Start () {
		this.up = Resources.Load<AudioClip>("Sound/SwooshUp");
		this.down = Resources.Load<AudioClip>("Sound/Drop3");
		this.gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}
	
	// Update is called once per frame
	void Update () {
		float y = transform.localPosition.y;
		float x = transform.localPosition.x;
		float destY = y;
		float destX = x;
		// Stacks map to local x = (stack - 1) * 2, so stacks 0, 1 and 2 sit at -2, 0 and 2.
		destX = (stack - 1) * 2;
		float deltaX = destX - x;
		if (hover || Mathf.Abs(deltaX) > 0.01f)
		{
			destY = gameController.hoverAltitude;
		}
		else
		{
			destY = gameController.GetTargetY(stack, this);
		}
		
		float deltaY = destY - y;
		if (deltaY > 0.01f)
		{
			if (this.lay && gameController.SFXOn())
			{
				this.audio.clip = this.up;
				this.audio.volume = 0.4f;
				this.audio.Play();
			}
			this.lay = false;
			// Each step is capped by the remaining distance, so the disc stops at its target
			// instead of passing it.
			float moveY = Mathf.Min (gameController.speed * Time.deltaTime, deltaY);
			transform.Translate(0, moveY, 0);
		}
		else if (Mathf.Abs(deltaX) > 0.01f)
		{
			float moveX = Mathf.Min (gameController.speed * Time.deltaTime, Mathf.Abs (deltaX)) * Mathf.Sign(deltaX);
			transform.Translate(moveX, 0, 0);
		}
		else if (deltaY < -0.01f)
		{
			float moveY;
			this.lay = false;
			moveY = Mathf.Min (gameController.speed * Time.deltaTime, -deltaY);
			transform.Translate(0, -moveY, 0);
			y = transform.localPosition.y;
			deltaY = destY - y;
			if (deltaY > -0.01f)
			{
				this.lay = true;
				if (gameController.SFXOn())
				{
					this.audio.clip = this.down;
					// Volume scales with index / currentLevel, and Lerp clamps the ratio to 0..1.
					// For example, index 2 at level 4 gives t = 0.5 and a volume of 1.0.
					this.audio.volume = Mathf.Lerp(0.6f, 1.4f, (float) this.index / gameController.currentLevel);
					this.audio.Play();
				}
			}
		}
	}
	
	public void Hover(int toStack)
	{
		if (this.hover)
		{
			return;
		}
		// fromIndex remembers the stack the disc was lifted from. A second Hover while hovering
		// returns early, so that value is not overwritten.
		this.fromIndex = this.stack;
		this.hover = true;
		this.stack = toStack;
	}
	
	public void Drop(int toStack)
	{
		if (!this.hover)
		{
			return;
		}
		this.hover = false;
		this.stack = toStack;
	}
	
	public void SetStack(int toStack)
	{
		this.stack = toStack;
	}
	
	public int GetStack()
	{
		return this.stack;
	}
	
	public int FromIndex()
	{
		return this.fromIndex;
	}
}
